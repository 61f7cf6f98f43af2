/*
 * Class attribute with no data, used only as a marker.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
public class FSMEnumMarker : Attribute {
	public FSMEnumMarker ()
	{
	}
}
