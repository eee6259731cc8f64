/*
 * Returns the logical negation of a bool as a callable static helper.
 */
using System.Net.Mail;

namespace Lorrorio.Coreless
{
  public static class Extensions
  {
    public static bool Not(bool expression)
    {
      return !expression;
    }
  }
}
