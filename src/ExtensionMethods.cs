/*
 * Collects general helpers for Unity projects: date arithmetic and relative-time text, component
 * lookups that log a warning when nothing is found, in-place Rect edits, StringBuilder clearing,
 * camera-frustum visibility, and setting one color channel on UI images or materials.
 */
using System;
using UnityEngine;
using System.Text;
using UnityEngine.UI;

public static class ExtensionMethods
{
    #region DateTime Extensions
    /// <summary>
    /// Steps one calendar day at a time in the sign of days and counts only weekdays, so Friday
    /// plus 1 gives Monday. Zero returns the date unchanged.
    /// </summary>
    public static DateTime AddWeekdays(this DateTime date, int days)
    {
        var direction = days < 0 ? -1 : 1;
        var daysRemaining = Math.Abs(days);

        var result = date;
        var daysAdded = 0;
        while(daysAdded < daysRemaining)
        {
            result = result.AddDays(direction);

            if(result.DayOfWeek != DayOfWeek.Saturday &&
                result.DayOfWeek != DayOfWeek.Sunday)
            {
                ++daysAdded;
            }
        }

        return result;
    }

    public static DateTime SetTime(this DateTime date, int hour)
    {
        return SetTime(date, hour, 0, 0, 0);
    }

    public static DateTime SetTime(this DateTime date, int hour, int minute)
    {
        return SetTime(date, hour, minute, 0, 0);
    }

    public static DateTime SetTime(this DateTime date, int hour, int minute, int second)
    {
        return SetTime(date, hour, minute, second, 0);
    }

    /// <summary>
    /// Keeps the calendar date and replaces the time. The constructor used yields
    /// DateTimeKind.Unspecified, whatever the input kind.
    /// </summary>
    public static DateTime SetTime(this DateTime date, int hour, int minute, int second, int millisecond)
    {
        return new DateTime(date.Year, date.Month, date.Day, hour, minute, second, millisecond);
    }

    public static DateTime FirstDayOfMonth(this DateTime date)
    {
        return new DateTime(date.Year, date.Month, 1);
    }

    /// <summary>
    /// DaysInMonth handles leap years, so February 2024 gives the 29th. The time is midnight.
    /// </summary>
    public static DateTime LastDayOfMonth(this DateTime date)
    {
        return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
    }

    public static string ToRelativeDateString(this DateTime date)
    {
        return GetRelativeDateValue(date, DateTime.Now);
    }

    public static string ToRelativeDateStringUtc( this DateTime date )
    {
        return GetRelativeDateValue( date, DateTime.UtcNow);
    }

	/// <summary>
	/// Thresholds are checked from largest to smallest, so the first match wins; 3.4 days gives "3
	/// days ago". A date later than comparedTo has a negative difference and falls through to "less
	/// than a minute ago".
	/// </summary>
	private static string GetRelativeDateValue(DateTime date, DateTime comparedTo)
    {
        var diff = comparedTo.Subtract(date);

        if(diff.TotalDays >= 365) // Over a year
        {
            return "on " + date.ToString("MMMM d, yyyy");
        }
        else if(diff.TotalDays >= 7) // Over a week
        {
            return "on " + date.ToString("MMMM d");
        }
        else if(diff.TotalDays >= 1.5)
        {
            return string.Format("{0:N0} days ago", diff.TotalDays);
        }
        else if(diff.TotalDays >= 1)
        {
            return "yesterday";
        }
        else if(diff.TotalHours >= 2)
        {
            return string.Format("{0:N0} hours ago", diff.TotalHours);
        }
        else if(diff.TotalMinutes >= 60)
        {
            return "more than an hour ago";
        }
        else if(diff.TotalMinutes >= 5)
        {
            return string.Format("{0:N0} minutes ago", diff.TotalMinutes);
        }
        else if(diff.TotalMinutes >= 1)
        {
            return "a few minutes ago";
        }

        return "less than a minute ago";
    }
    #endregion

    #region GameObject Extensions
    /// <summary>
    /// Logs with the object's name as tag and passes the object as context, so clicking the warning
    /// in the console selects it.
    /// </summary>
    private static void LogMissingComponent<T>(UnityEngine.Object obj) where T : class {

		Debug.unityLogger.LogWarning(obj.name, "!Expected to find component of type <b>" + typeof(T)
			+ "</b> on <i>"
			+ obj.name
			+ "</i> but found nothing!", obj);
	}

    /// <summary>
    /// Compares with Unity's overloaded ==, which also treats a destroyed component as missing.
    /// </summary>
    public static T GetSafeComponent<T>(this UnityEngine.Component obj) where T : MonoBehaviour
	{
		T result = obj.GetComponent<T>();

		if(result == null) {
			LogMissingComponent<T> (obj);
		}

		return result;

	}

	/// <summary>
	/// The non-generic GetComponent(Type) lets T be an interface, which the MonoBehaviour
	/// constraint above does not allow.
	/// </summary>
	public static T GetSafeInterface<T>(this UnityEngine.Component obj) where T : class
	{
		T result = obj.GetComponent(typeof(T)) as T;
		if (result == null) {
			LogMissingComponent<T> (obj);
		}
		return result;
    }
    #endregion

    #region Rect Extensions
    /// <summary>
    /// The ref receiver lets these Rect methods change the caller's struct variable instead of a
    /// copy.
    /// </summary>
    public static void SetWidth(this ref Rect r, float newWidth)
    {
        r.Set(r.x, r.y, newWidth, r.height);
    }

    public static void SetHeight(this ref Rect r, float newHeight)
    {
        r.Set(r.x, r.y, r.width, newHeight);
    }

    public static void SetX(this ref Rect r, float newX)
    {
        r.Set(newX, r.y, r.width, r.height);
    }

    public static void SetY(this ref Rect r, float newY)
    {
        r.Set(r.x, newY, r.width, r.height);
    }
    #endregion

    #region StringBuilder Extensions
    /// <summary>
    /// Empties the builder by removing every character, returning early when it is already empty.
    /// </summary>
    public static void Clear(this StringBuilder sb)
    {
        if (sb.Length == 0) return;
        sb.Remove(0, sb.Length);
    }
    #endregion

    #region String Extensions
    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }
    #endregion

    #region Renderer Extensions
    /// <summary>
    /// True when the renderer's world bounds touch the camera frustum, even partly. Occlusion by
    /// other objects is not tested.
    /// </summary>
    public static bool IsVisibleFrom(this Renderer renderer, Camera camera)
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
    }
    #endregion

    #region Set Colors
    /// <summary>
    /// Color is a struct, so each channel setter copies the color, changes one channel and assigns
    /// it back; changing the channel on the returned copy would not reach the image or material.
    /// </summary>
    public static void SetRed(this Image image, float red)
    {
        Color color = image.color;
        color.r = red;
        image.color = color;
    }

    public static void SetGreen(this Image image, float green)
    {
        Color color = image.color;
        color.g = green;
        image.color = color;
    }

    public static void SetBlue(this Image image, float blue)
    {
        Color color = image.color;
        color.b = blue;
        image.color = color;
    }

    public static void SetAlpha(this Image image, float alpha)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    public static void SetRed(this Material mat, float red)
    {
        Color color = mat.color;
        color.r = red;
        mat.color = color;
    }

    public static void SetGreen(this Material mat, float green)
    {
        Color color = mat.color;
        color.g = green;
        mat.color = color;
    }

    public static void SetBlue(this Material mat, float blue)
    {
        Color color = mat.color;
        color.b = blue;
        mat.color = color;
    }

    public static void SetAlpha(this Material mat, float alpha)
    {
        Color color = mat.color;
        color.a = alpha;
        mat.color = color;
    }
    #endregion
}
