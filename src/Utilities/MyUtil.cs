/*
 * Static helpers that treat a null string or a null number as an ordinary case, returning a chosen
 * result instead of throwing.
 */
using System;

namespace Sollevo.ProcessAssessmentTool.Utilities
{
	/// <summary>
	/// MyUtil is a collection of (hopefully) generically usefull functions much like the VB.NET wrappers
	/// </summary>
	public class MyUtil
	{
		/// <summary>
		/// Check Null or Empty 
		/// </summary>
		/// <param name="s">String to check</param>
		/// <returns>True if s is Null or Empty</returns>
		public static bool IsEmpty(string s)
		{
			// Only null and the zero-length string count as empty; a string of spaces does not.
			return s == null || s == string.Empty;
		}

		/// <summary>
		/// Check Not Null or Empty 
		/// </summary>
		/// <param name="s">String to check</param>
		/// <returns>True if s is not Null or Empty</returns>
		public static bool NotEmpty(string s)
		{
			return !IsEmpty(s);
		}

		/// <summary>
		/// ToLower a given string, dealing swith null strings correctly
		/// </summary>
		/// <param name="s">String to lowercase</param>
		/// <returns>s in lowercase</returns>
		public static string ToLower(string s)
		{
			// Null passes through unchanged rather than throwing; the lowercasing follows the
			// current culture.
			return s == null ? null : s.ToLower();
		}

		/// <summary>
		/// Returns the value of a nullable int
		/// </summary>
		/// <param name="i">Nullable int</param>
		/// <param name="def">Default Value</param>
		/// <returns>Value of i, or def if i == null</returns>
		public static int NullValue(int? i, int def)
		{
			// For example NullValue(null, 5) gives 5 and NullValue(3, 5) gives 3.
			return i.HasValue ? i.Value : def;
		}

		/// <summary>
		/// Returns the value of a nullable double
		/// </summary>
		/// <param name="i">Nullable double</param>
		/// <param name="def">Default Value</param>
		/// <returns>Value of i, or def if i == null</returns>
		public static double NullValue(double? i, double def)
		{
			// Same rule for doubles: a null input returns def, otherwise the stored value.
			return i.HasValue ? i.Value : def;
		}
	}
}
