/*
 * Repeatable field attribute naming a field that the marked field relates to.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class FieldRelatedParameter : Attribute
{
  public string relatedField;
  public FieldRelatedParameter(string relatedField)
  {
    this.relatedField = relatedField;
  }
}
