/*
 * ScriptableObject holding in-app product templates, reached through a lazily created shared
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class AndroidNativeSettings : ScriptableObject
{
	private static AndroidNativeSettings instance = null;
	public static AndroidNativeSettings Instance
	{
		get
		{
			if (instance == null)
			{
				// Created on first access, with an empty product list.
				instance = ScriptableObject.CreateInstance<AndroidNativeSettings>();
			
			}
			
			return instance;
		}
	}
	public List<GoogleProductTemplate> InAppProducts = new List<GoogleProductTemplate> ();
}
