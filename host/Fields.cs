using System;
using System.Reflection;

namespace Host
{
	/// <summary>
	/// Sets serialized fields the way the editor does when a scene or prefab is saved.
	/// </summary>
	public static class Fields
	{
		/// <summary>
		/// Sets a field (at any accessibility, declared on the type or a base type) or a settable
		/// property.
		/// </summary>
		public static void Set(object target, string field, object value)
		{
			const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo f = type.GetField(field, FLAGS);
				if (f != null)
				{
					f.SetValue(target, value);
					return;
				}

				PropertyInfo p = type.GetProperty(field, FLAGS);
				if (p != null && p.GetSetMethod(true) != null)
				{
					p.SetValue(target, value);
					return;
				}
			}
			throw new MissingMemberException(target.GetType().Name, field);
		}
	}
}
