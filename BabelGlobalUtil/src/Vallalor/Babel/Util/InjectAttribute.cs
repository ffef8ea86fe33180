namespace Vallalor.Babel.Util;

/// <summary>
/// Attribute to mark constructors to be used in context of dependency injection
/// </summary>
[AttributeUsage(AttributeTargets.Constructor, Inherited = true, AllowMultiple = false)]
public class InjectAttribute : Attribute
{
  /// <summary>
  /// InjectAttribute constructor
  /// </summary>
  public InjectAttribute()
  {
  }
}
