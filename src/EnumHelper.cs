/*
 * Parses a name into enum T, ignoring case. An empty string returns the enum's zero value, and an
 * unknown name throws ArgumentException with the parse error inside it.
 */
using System;
using UnityEngine;

/// <summary>
/// Helper class for looking up enum values by name.
/// </summary>
public static class EnumHelper
{
	public static T GetEnumByName<T>(string name) where T : struct, IConvertible
	{
        if (!typeof(T).IsEnum) {
			throw new ArgumentException("T must be an enumerated type");
		}
		
		T result = new T ();
		
		if(name == String.Empty)
		{
			return result;
		}
		try
		{
			result = (T) Enum.Parse (typeof(T), name, true);
		}
		catch(System.Exception e)
		{
			throw new ArgumentException("No " + typeof(T).ToString () + " with the name: " + name + " could be found.", e);
		}
		
		return result;
	}
}
