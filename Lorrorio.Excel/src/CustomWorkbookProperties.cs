/*
 * Reads, writes, checks and deletes custom document properties of an Excel workbook through its
 * CustomDocumentProperties collection. Every operation first looks the name up through Exists,
 * which indexes the collection and reads an ArgumentException as the name being absent. Get turns
 * a found value into a string, Set overwrites an existing value or falls back to Add, and Delete
 * removes one name or a sequence of names. Failures are logged and come back as an empty string,
 * false or a ReturnCode instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.Excel {
	using Excel = Microsoft.Office.Interop.Excel;
	using Core = Microsoft.Office.Core;

	public abstract class CustomWorkbookProperties {
		[MethodImpl (MethodImplOptions.NoInlining)]
		public string Get(Excel.Workbook workbook, string propertyName) {
			bool exists;
			return Get(workbook, propertyName, out exists);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public string Get(Excel.Workbook workbook, string propertyName, out bool exists) {
			// Stays empty when the property is missing or the lookup fails, so callers must use
			// the exists flag to tell an empty value from an absent one.
			string result = string.Empty;
			try {
				Core.DocumentProperty property;
				exists = Exists(workbook, propertyName, out property);
				if (exists) {
					result = Convert.ToString(property.Value);
				}
			}
			catch (Exception x) {
				Log.Exception(x);
				exists = false;
			}
			Log.Trace(propertyName, "value", result, "exists", exists);
			return result;
		}
 
		[MethodImpl (MethodImplOptions.NoInlining)]
		public ReturnCode Set(Excel.Workbook workbook, string property, object value) {
			try {
				Core.DocumentProperty docProperty;
				if (Exists(workbook, property, out docProperty)) {
					Log.Trace(property, "value", value);
					docProperty.Value = value;
					return ReturnCode.Success;
				}
				// Add catches nothing itself, so an error while creating the property is logged by
				// the catch below.
				return Add(workbook, property, value);
			}
			catch (Exception x) {
				return Log.Exception(x);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected ReturnCode Add(Excel.Workbook workbook, string property, object value) {
			Log.Trace(property, "value", value);
			Core.DocumentProperties properties = workbook.CustomDocumentProperties;
			// Each new property is created as a string property that is not linked to content,
			// whatever the type of the value passed in.
			properties.Add(property, false, Core.MsoDocProperties.msoPropertyTypeString, value);
			return ReturnCode.Success;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public bool Exists(Excel.Workbook workbook, string propertyName) {
			Core.DocumentProperty property;
			return Exists(workbook, propertyName, out property);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public bool Exists(Excel.Workbook workbook, string propertyName, out Core.DocumentProperty property) {
			property = null;
			try {
				Core.DocumentProperties properties = workbook.CustomDocumentProperties;
				// The collection has no "contains" test, so a missing name surfaces as an
				// ArgumentException from this indexer and ends up in the first catch.
				property = properties[propertyName];
				return true;
			}
			catch (ArgumentException) {
				return false;
			}
			catch (Exception x) {
				Log.Exception(x, "propertyName", propertyName);
				return false;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public ReturnCode Delete(Excel.Workbook workbook, IEnumerable<string> properties) {
			try {
				foreach (string property in properties) {
					// The single-name Delete catches its own errors, so one failing name does not
					// stop the loop; only a failure in the enumeration itself reaches the catch
					// below.
					Delete(workbook, property);
				}
				return ReturnCode.Success;
			}
			catch (Exception x) {
				return Log.Exception(x, "workbook", workbook);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public bool Delete(Excel.Workbook workbook, string propertyName) {
			try {
				Core.DocumentProperty property;
				bool exists = Exists(workbook, propertyName, out property);
				if (exists) {
					Log.Trace(typeof(Log), propertyName, "Value", property.Value);
					property.Delete();
				} 
				// A missing name returns false without being treated as an error.
				return exists;
			}
			catch (Exception x) {
				return Cast.ToBool(Log.Exception(x, "propertyName", propertyName));
			}
		}

		protected CustomWorkbookProperties() {
		}
	} 
}
