/*
 * Mirrors Unity's logging calls with methods that take a message and format arguments but have
 * empty bodies.
 */
using UnityEngine;

#pragma warning disable 0169

namespace Core
{
	static public class Debug
	{
		static public void Log(string message, params object[] args)
		{
		}

		static public void LogWarning(string message, params object[] args)
		{
		}

		static public void LogError(string message, params object[] args)
		{
		}


	}
}
