/*
 * Class attribute carrying a circle name and a circle number, which defaults to -1.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
public class FSMCircleName : Attribute
{
  public string name;
  public int circle;

  public FSMCircleName(string circleName, int circleVal = -1)
  {
    name = circleName;
    circle = circleVal;
  }
}
