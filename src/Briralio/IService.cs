/*
 * Declares the service contract, which consists of a read-only name and a Cleanup method.
 */
using UnityEngine;

namespace Briralio {
	public interface IService {
		string m_Name { get; }
		void Cleanup();
	}
}
