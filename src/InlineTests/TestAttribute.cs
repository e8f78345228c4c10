/*
 * Declares a repeatable method attribute holding the arguments and the expected return value that
 * the runner checks.
 */
using System;

// ReSharper disable once CheckNamespace
namespace TeachMe.Application.InlineTests
{
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
  public class TestAttribute : Attribute
  {
    public object Result { get; set; }

    public object[] Parameters { get; set; }
  }
}
