/*
 * Holds cInterface items, gives each one a key as it is added, and frees all of them together.
 */
using System;
using Lorrorio.Core;
using Lorrorio.Core.Collections;

namespace Lorrorio.Paris {
  public class cInterfaces : SimpleCollection<cInterface> {
    internal cInterfaces() { }

    internal void Free() {
      if (this != null) {
        foreach (cInterface x in this)
          x.Free();
      }
    }
    internal void Add(string key, cInterface ovInterface) {
      // A null or empty key is replaced by a new GUID string.
      if (string.IsNullOrEmpty(key))
        key = Guid.NewGuid().ToString();
      ovInterface.InterfaceKey = key;
      this.Add(ovInterface);
    }
  }
}
