/*
 * Provides company contact details, the website and the icon. Each text property looks up its
 * value through WebInfo.GetCommonValue on every read, passing a built-in default and a key name,
 * so nothing is cached here.
 */
using System;
using System.Drawing;
using E1 = Lorrorio.Core;
using E1Coreless = Lorrorio.Coreless;

namespace Lorrorio.Core
{
    public static class Company
    {
        public static string DataFolderName { get; internal set; } = "Event 1";
        public static readonly string InfoFile = "e1cfg.dat";

        public static string FaxNumber => Net.WebInfo.GetCommonValue(E1Coreless.CompanyInfo.iCompany.DefaultFax, "Fax");
        public static string MainPhoneNumber => Net.WebInfo.GetCommonValue(E1Coreless.CompanyInfo.iCompany.DefaultMainPhoneNumber, "Telephone");
        public static string OnlineMeetingUrl => Net.WebInfo.GetCommonValue(E1Coreless.CompanyInfo.iCompany.DefaultOnlineMeetingUrl, "WebCollaboration");
        public static string SalesPhoneNumber => Net.WebInfo.GetCommonValue(E1Coreless.CompanyInfo.iCompany.DefaultSalesPhoneNumber, "Salesphone");
        public static string ShortName => Net.WebInfo.GetCommonValue(E1Coreless.CompanyInfo.iCompany.DefaultShortName, "ShortName");
        public static string LegalName => Net.WebInfo.GetCommonValue(E1Coreless.CompanyInfo.iCompany.DefaultLegalName, "Name");
        public static string Website => Net.WebInfo.GetCommonValue(E1Coreless.CompanyInfo.iCompany.DefaultWebsite, "WebSite");

        /// <summary>
        /// Builds the URL from the current Website value. Any failure is logged together with the
        /// relative path and rethrown.
        /// </summary>
        public static string WebsiteUrl(string relativePath)
        {
            try
            {
                return Net.Web.MakeUrl(Website, relativePath);
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "relativePath", relativePath);
                throw;
            }
        }

        public static Icon Icon()
        {
            // Defaults to a 32 by 32 icon.
            return Icon(32);
        }

        public static Icon Icon(int squareSize)
        {
            // Creates a new Icon from the embedded resource at the requested size on each call,
            // and the caller is responsible for disposing it.
            return new Icon(Properties.Resources.CompanyIcon, squareSize, squareSize);
        }

        public static string ProgramFiles => E1Coreless.CompanyInfo.iCompany.ProgramFiles;
    }
}
