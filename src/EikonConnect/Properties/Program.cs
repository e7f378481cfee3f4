/*
 * Console entry point that picks a mode from args[0]. Search connects, runs a blocking search,
 * looks up a name for each returned code, and prints the code/name pairs joined by delimiters.
 * View and TimeSeries hand the remaining arguments to services that print their own output. Every
 * mode that runs waits for Enter before exiting.
 */
using System;
using System.Text;
using Dex2;
using RSearch;
using EikonDesktopDataAPI;

namespace EikonConnect.Properties
{
  class EikonService
  {
    /// <summary>
    /// Runs the main thread as a single-threaded apartment, the model in which the COM objects and
    /// dispatcher frames here are used.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
          // args[0] must exist; an unknown mode does nothing. Search also reads args[1], the
          // query, and args[2], the search text.
          if (args[0] == "Search")
            {
              ApiConnectionService connection = new ApiConnectionService();
              SearchService searchService = new SearchService(connection.Instance.CreateRSearchMgr());

              // For example, args[2] = "abc" gives "Search:'abc' " with a trailing space.
              String searchStr = String.Format("Search:'{0}' ", args[2]);
              object[] results = searchService.QuerySync(args[1], searchStr, "NBROWS:2000");
              string RIC_values = "";
              StringBuilder result = new StringBuilder();
              var partDelimiter = "!|%";
              var itemDelimiter = "%|!";
              string[] lines;
              TRService trService = new TRService();
              // With no results the name lookup is skipped, so RIC_values stays empty and every
              // name is empty.
              if (results.Length!=0)
                RIC_values = trService.getRICName(connection.eikonApi,results);
              // Name lines are matched to results by position, so blank rows removed here shift
              // the pairing; a result without a name line gets an empty name.
              lines = RIC_values.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
              for (int i = 0; i <= results.Length-1; ++i)
              {
                if (i != 0) result.Append(itemDelimiter);
                // With results {"A","B"} and lines {" Alpha"," Beta"} this builds "A!|%
                // Alpha%|!B!|% Beta"; names keep the leading space that TRService adds.
                result.Append(results[i].ToString()).Append(partDelimiter).Append(i < lines.Length ? lines[i] : "");
              }
              Console.WriteLine(result.ToString());
              Console.ReadLine();
            }
            else if (args[0]=="View")
            {
              ViewService viewService = new ViewService();
              viewService.GetSeriesView(args[1]);
            }
            else if (args[0] == "TimeSeries")
            {
              TimeSeriesService timeSeriesService = new TimeSeriesService();
              // The argument order is symbol, view, field, start, end.
              timeSeriesService.GetTimeSeries(args[1], args[2], args[3], args[4], args[5]);
            }
    }
  }
}
