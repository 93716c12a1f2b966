/*
 * Reads a date range, an ID range and a BIOS version from the console, then looks for a
 * downloadable file by building candidate URLs and probing each with an HTTP HEAD request. Main
 * walks the dates one day at a time and, for each day, every ID in the inclusive range, calling
 * checkIDandDate, which builds URLs from the same static prefix and suffix. The first URL
 * answering 200 OK stops both loops and is printed; if none does, the printed result is empty.
 */
using System;
using System.Net;

namespace SamsungBIOSFinder
{
    class MainClass
    {
        private static string URLPrefix = "http://sbuservice.samsungmobile.com/upload/BIOSUpdateItem/ITEM_";
        /// <summary>
        /// Overwritten from the entered version before any request is made.
        /// </summary>
        private static string URLSuffix = "_WIN_P14AAJ.exe";
        
        public static void Main (string[] args)
        {
            Console.WriteLine ("Enter the year of start date.");
            // int.Parse throws on non-numeric input, which ends the program.
            int year = int.Parse (Console.ReadLine ());
            Console.WriteLine ("Enter the month of start date.");
            int month = int.Parse (Console.ReadLine ());
            Console.WriteLine ("Enter the day of start date.");
            int day = int.Parse (Console.ReadLine ());
            
            Console.WriteLine ("Enter the year of end date.");
            int endYear = int.Parse (Console.ReadLine ());
            Console.WriteLine ("Enter the month of end date.");
            int endMonth = int.Parse (Console.ReadLine ());
            Console.WriteLine ("Enter the day of end date.");
            int endDay = int.Parse (Console.ReadLine ());

            Console.WriteLine ("Enter the start ID.");
            int startID = int.Parse (Console.ReadLine ());
            Console.WriteLine ("Enter the end ID.");
            int endID = int.Parse (Console.ReadLine ());
            
            Console.WriteLine ("Enter the BIOS version.");
            string version = Console.ReadLine ();
            URLSuffix=string.Format("_WIN_{0}.exe",version);
            
            string result = string.Empty;
            // Throws if the entered year, month and day do not form a valid date.
            DateTime dateCur = new DateTime (year, month, day);
            DateTime dateEnd = new DateTime (endYear, endMonth, endDay);
            
            Console.Title = string.Format ("BIOS version: {0}. {1:yy-MM-dd}-{2:yy-MM-dd} {3}-{4}", version, dateCur, dateEnd, startID, endID);
            while (dateCur <= dateEnd) {
                // Example: start ID 3 and end ID 5 probe IDs 3, 4 and 5 for each date.
                for (int id=startID;id<=endID;id++) { 
                    Console.WriteLine("{0:yyyy-M-d} {1}",dateCur, id);
                    if (checkIDandDate (dateCur, id)) {
                        // Example: date 2012-05-07, ID 3 and version P14AAJ give the prefix, then
                        // 20120507_3_WIN_P14AAJ.exe.
                        result = string.Format ("{0}{1:yyyyMMdd}_{2}{3}", URLPrefix, dateCur, id, URLSuffix);
                        break;
                    }
                }
                // Result is only non-empty after a hit, so it also serves as the found flag.
                if (!string.IsNullOrEmpty (result))
                    break;
                else
                    dateCur = dateCur.AddDays (1); 
            }
            Console.WriteLine ("Complete");
            Console.WriteLine ("Founded URL: " + result);
            
            Console.ReadLine ();
        }

        static bool checkIDandDate (DateTime date, int id)
        {        
            string URL = string.Format ("{0}{1:yyyyMMdd}_{2}{3}", URLPrefix, date, id, URLSuffix);
            
            WebRequest req = WebRequest.Create (URL);
            // HEAD asks for headers only, so the file body is not downloaded.
            req.Method = "HEAD";
           
            try {
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse ();
                if (resp.StatusCode == HttpStatusCode.OK) 
                    return true;
                else
                    return false;
            } catch (Exception) {
                // GetResponse throws for error statuses such as 404 and for network failures, so
                // these count as not found.
                return false;
            }
        }
    }
}
