/*
 * Mutable name/value holder for one query-string parameter. Both strings start as empty rather
 * than null.
 */
namespace Lorrorio.Common.FunctionSelector
{
  internal class Parameters
  {
    string smParameter = "";
    string smParameterValue = "";

    internal Parameters() 
    { } //end constructor

    /// <summary>
    /// The finalizer only sets the two string fields to null.
    /// </summary>
    ~Parameters()
    {
      smParameter = null;
      smParameterValue = null;
    } //end finalizer

    internal string Parameter
    {
      get { return smParameter; }
      set { smParameter = value; }
    }//End smParameter property

    internal string ParameterValue
    {
      get { return smParameterValue; }
      set { smParameterValue = value; }
    } //end smParameterValue property
  }
}
