using System;

// ReSharper disable once CheckNamespace
namespace TeachMe.Application.InlineTests
{
  /// <summary>
  /// No members of its own; Runner never throws or catches it.
  /// </summary>
  public class TestException: Exception
  {
  }
}
