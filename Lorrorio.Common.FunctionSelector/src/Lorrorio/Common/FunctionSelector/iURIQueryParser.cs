using System;
using System.Collections.Generic;
using Lorrorio.Core;

namespace Lorrorio.Common.FunctionSelector
{
  /// <summary>
  /// Parses the query of one Uri into name/value pairs, once, at construction.
  /// </summary>
  internal class iURIQueryParser
  {
    Uri omUri;

    List<Parameters> omURIQueryParametersList = new List<Parameters>();

    internal iURIQueryParser(Uri ovUri)
    {
      omUri = ovUri;
      //Parse the Query String parameters into Prameters class object and store into a list
      zBuildQueryListString();
    }
    ~iURIQueryParser()
    {
      omUri = null;
      omURIQueryParametersList = null;
    }

    /// <summary>
    /// Returns an empty string when the name is absent. Returns null only if the lookup throws, for
    /// example when svParameter is null.
    /// </summary>
    internal string ParameterValue(string svParameter)
    {
      Parameters voQueryParameter = new Parameters();

      try
      {
        //Find the parameter in the list
        voQueryParameter = zParameter(svParameter.ToString());
        //If its not found or the value is blank then return a blank string
        if (voQueryParameter == null)
          return string.Empty;
        else
          //If its found then return its value
          return voQueryParameter.ParameterValue;
      }
      catch (Exception ex)
      {
      Log.Exception(ex, "svParameter", svParameter);
        return null;
      }

      finally { voQueryParameter = null; }
    } //end function ParameterValue

    //Find the parameter in the list
    private Parameters zParameter(string svParameterName)
    {
      // Names must match exactly, including case. With duplicate names, List.Find returns the
      // first.
      try { return omURIQueryParametersList.Find(f => f.Parameter.ToString() == svParameterName); }
      catch (Exception) { return null; }
    } //end function Parameter

    internal int ParameterCount()
    {
      try { return omURIQueryParametersList.Count; }
      catch (Exception) { return 0; }
    } //end function ParameterCount

    //Parse the Query String parameters into Prameters class object and store into a list
    private void zBuildQueryListString()
    {
      try
      {
        //split the query string by of '&'
        //note: need to remove the first "?" from the query string before its parsed
        foreach (string vsQueryString in omUri.Query.Remove(0, 1).Split('&'))
        {
          //split the query string by of '='
          string[] vsParameter = vsQueryString.Split('=');

          //build a Parameters class object
          Parameters voParameter = new Parameters()
          {
            Parameter = vsParameter[0],
            ParameterValue = vsParameter.Length > 1 ? Uri.UnescapeDataString(vsParameter[1]) : string.Empty
          };

          //add the parameter to the list
          omURIQueryParametersList.Add(voParameter);
        }
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
      }
    } //end function zBuildQueryListString();  
  }
}
