using System;

/// <summary>
/// Names the business type (a CatBizBase) a window works with.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class WindowAttribute : Attribute
{
    public Type DataType { get; set; }
}
