/*
 * Maps a Unity tag string to ObjectTag. An unknown tag gives None, and Enum.IsDefined needs an
 * exact, case-sensitive match on the name.
 */
using UnityEngine;
using System;

public static class ObjectTagHelper {
	
	public static ObjectTag GetObjectTag(this Component component) {
		return GetObjectTag(component.tag);
	}
	
	public static ObjectTag GetObjectTag(this GameObject gameObject) {
		return GetObjectTag(gameObject.tag);
	}
	
	public static ObjectTag GetObjectTag(string tag) {
		if(!Enum.IsDefined(typeof(ObjectTag), tag)) {
			return ObjectTag.None;
		}
		
		return (ObjectTag) Enum.Parse(typeof(ObjectTag), tag, true);
	}
	
}
