// Host example for the desktop program: does the company web site's part. The programs read
// the web address, the SMTP server and the support page from the info file the site publishes
// (Lorrorio.Core.Net.WebInfo: e1cfg.dat in the common resources folder, encrypted with the code's
// own routine and key). `set` writes that file naming a web site and SMTP server; `show` prints
// the web address and SMTP server the code reads from it, for start.sh.
using System;
using System.IO;
using System.Reflection;
using Lorrorio.Core;
using Lorrorio.Core.Net;
using Lorrorio.Core.Utility.Encryption;
using Lorrorio.Coreless.CompanyInfo;

static class WebsiteHost
{
    static int Main(string[] args)
    {
        if (args.Length == 4 && args[0] == "set")
        {
            var website = args[1].TrimEnd('/');
            var xml = "<E1WebInfo version=\"1\"><E1Common WebSite=\"" + website + "\" ShortName=\"" + iCompany.DefaultShortName + "\" Name=\"" + iCompany.DefaultLegalName
                + "\" WebCollaboration=\"" + iCompany.DefaultOnlineMeetingUrl + "\" Telephone=\"" + iCompany.DefaultMainPhoneNumber + "\" Salesphone=\"" + iCompany.DefaultSalesPhoneNumber
                + "\" Fax=\"" + iCompany.DefaultFax + "\" SupportEmail=\"support@event1software.example\"><SMTP Server=\"" + args[2] + "\" Port=\"" + args[3] + "\" User=\"\" Password=\"\" /></E1Common>"
                + "<OC2><SupportPage URL=\"" + website + "/support/\" /></OC2></E1WebInfo>";
            var key = (string)typeof(WebInfo).GetField("mCryptKey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Directory.CreateDirectory(Path.GetDirectoryName(WebInfo.LocalFile));
            File.WriteAllText(WebInfo.LocalFile, Encrypt.RijndaelBase64(xml, key));
            Console.WriteLine("Wrote " + WebInfo.LocalFile);
            return 0;
        }
        if (args.Length == 1 && args[0] == "show")
        {
            Console.WriteLine(Company.Website + " " + WebInfo.GetCommonValue("", "SMTP", "Server") + ":" + WebInfo.GetCommonValue("", "SMTP", "Port"));
            return 0;
        }
        Console.Error.WriteLine("usage: WebsiteHost set WEBSITE SMTP-HOST SMTP-PORT | show");
        return 2;
    }
}
