/*
 * Finds public static methods carrying TestAttribute, calls each once per attribute with that
 * attribute's Parameters, and compares the return value with Result through object.Equals, logging
 * pass or fail. The Assembly overload feeds every type to the Type overload, and CreateDescription
 * formats each expected case for the log.
 */
using System;
using System.Reflection;
using System.Text;

// ReSharper disable once CheckNamespace
namespace TeachMe.Application.InlineTests
{
  public class Runner
  {
    public static void Test(Type type)
    {
      MethodInfo[] info = type.GetMethods(BindingFlags.Static | BindingFlags.Public);
      foreach (MethodInfo method in info)
      {
        object[] attributes = method.GetCustomAttributes(typeof(TestAttribute), true);

        if (attributes != null && attributes.Length > 0)
        {
          Logging.Debug(typeof(Runner), string.Format("Testing method '{0}'.", method));
          foreach (TestAttribute attr in attributes)
          {
            string description = CreateDescription(attr);
            Logging.Debug(typeof(Runner), description);

            // Invoke uses a null target, and object.Equals treats two nulls as equal but a boxed
            // int never equals a boxed long, so Result must match the return type exactly.
            if (!object.Equals(method.Invoke(null, attr.Parameters), attr.Result))
              Logging.Error(typeof(Runner), "Test failed.");
            else
              Logging.Debug(typeof(Runner), "Test passed.");
          }
        }
      }
    }

    public static void Test(Assembly assembly)
    {
      Type[] types = assembly.GetTypes();
      foreach (Type type in types)
      {
        Test(type);
      }
    }

    private static string CreateDescription(TestAttribute attribute)
    {
      StringBuilder sb=new StringBuilder();
      sb.Append(string.Format("Result value '{0}' is expected for parameters ", attribute.Result));
      for (int i = 0; attribute.Parameters != null && i < attribute.Parameters.Length; i++)
      {
        if (attribute.Parameters[i] == null || string.IsNullOrEmpty(attribute.Parameters[i].ToString()))
          sb.Append("'(empty)'");
        else
          sb.Append(string.Format("'{0}'",attribute.Parameters[i]));
        // For parameters 1 and null this yields "'1', '(empty)'."; with no parameters the text
        // ends after "parameters ".
        if (i < attribute.Parameters.Length - 1)
          sb.Append(", ");
        else
          sb.Append(".");
      }

      return sb.ToString();
    }
  }
}
