/*
 * Runs one command given as a space-separated argument line: it sets the working folder, fills the
 * shared connection settings, and for option "A" runs a download by passing a DownloadInfo to
 * PhpProcess. The parameter list is edited in place, because the path= and [ProjectId=] tokens are
 * removed once read so the download values keep fixed positions 1 to 7 after the option. Both
 * success and any thrown exception end as a pipe-delimited message that GetResponseFromString
 * turns into a ServerZeroResponse.
 */
using SATDownloaderCore.Classes;
using SATDownloaderCore.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

public class CLS_Execute
{
    public CLS_Execute(){}

    public object ExecuteOption(string id, string args, string path)
    {
        // Two adjacent spaces yield an empty token that shifts every later position, and a folder
        // name containing a space is cut into several tokens.
        var parameters = args.Split(' ').ToList();
        return ExecuteOptionByList(id, parameters, path);
    }

    public object ExecuteOptionByList(string id, List<string> parameters, string path)
    {
        try
        {
            // An empty list throws here, and the exception comes back as a failure response.
            string option = parameters[0];
            // Order matters: the working folder must be set first, because the connection setup
            // looks for Projects.sys and Lorvavex.sys relative to it.
            ConfigureEnvironment(parameters, path);
            ChangeConnection(parameters);
            // This runs after ChangeConnection and reads Lorvavex.sys again, so when Lorvavex.sys exists
            // its values replace whatever the project id lookup set.
            SysFunctions.ConfigureConnectionString();

            switch (option)
            {
                case "A":
                    //Descargar
                    var downloadResult = DownloadCfdis(parameters);
                    // This gives ten pipe-separated fields: 1, True, the trimmed output and seven
                    // empty ones. Ten is exactly the minimum GetResponseFromString accepts.
                    return GetResponseFromString($"{1}|{true}|{downloadResult?.Trim()}|||||||");
                default:
                    throw new Exception($"La opción especificada [{option}] no existe");
            }
        }
        catch (Exception ex)
        {
            // Same layout with 0 and False, so the exception text becomes the response
            // Description.
            return GetResponseFromString($"{0}|{false}|{ex.Message?.Trim()}|||||||");
        }
    }

    private void ConfigureEnvironment(List<string> parameters, string path)
    {
        // Takes the first token containing "path=" anywhere and strips that prefix, so
        // "path=D:\Data" sets D:\Data. Without such a token the caller's path is used and the list
        // is unchanged.
        var realPath = parameters.Find(x => x.Contains("path="));
        if (string.IsNullOrEmpty(realPath))
        {
            Environment.CurrentDirectory = path;
            return;
        }
        Environment.CurrentDirectory = realPath.Replace("path=", "");
        parameters.Remove(realPath);
    }

    private static void ChangeConnection(List<string> parameters)
    {
        // "[ProjectId=12]" yields 12 from the first run of digits. A token without digits makes
        // ToInt32 throw, which is reported as a failure.
        var projectIdParam = parameters.Find(x => x.Contains("[ProjectId="));
        if(projectIdParam == null)
        {
            SysFunctions.ConfigureConnectionString();
            return;
        }
        SysFunctions.ConfigureConnectionString(Convert.ToInt32(Regex.Match(projectIdParam, @"\d+").Value));
        parameters.Remove(projectIdParam);
    }

    private string DownloadCfdis(List<string> parameters)
    {
        if (parameters.Count < 6)
            throw new Exception("Hacen falta parámetros");

        var downloadResult = PhpProcess.RunProcess(GetDownloadInfoFromParameters(parameters), false, false);
        // Output containing "error" in any letter case counts as a failure, and its text becomes
        // the exception message.
        if (downloadResult.ToUpper().Contains("ERROR"))
            throw new Exception(downloadResult);
        return downloadResult;
    }

    private static DownloadInfo GetDownloadInfoFromParameters(List<string> parameters)
    {
        // DateTime.Parse uses the current culture and throws on unreadable text, even when a
        // positive day count later replaces both dates. Received is set by either "1" or "2".
        var downloadInfo = new DownloadInfo
        {
            StartDate = DateTime.Parse(parameters[1]),
            EndDate = DateTime.Parse(parameters[2]),
            Emited = parameters[3] == "1",
            Received = parameters[4] == "1" || parameters[4] == "2"
        };
        // A non-numeric or non-positive count keeps the given dates. With 3, StartDate is midnight
        // three days before today and EndDate is yesterday at 23:59:59.
        Int32.TryParse(parameters[5], out int quantityDaysBefore);
        if (quantityDaysBefore > 0)
        {
            downloadInfo.StartDate = DateTime.Today.AddDays(quantityDaysBefore * -1);
            downloadInfo.EndDate = DateTime.Today.AddSeconds(-1);
        }
        if (parameters.Count > 6)
            downloadInfo.OutputFolder = parameters[6];
        else
            downloadInfo.OutputFolder = Path.Combine(Environment.CurrentDirectory, "Importacion xml");
        // Without an explicit folder, certificate files are placed in a Temp folder only when
        // Lorvavex.sys is present. Otherwise CerFolder is left unset.
        if (parameters.Count > 7)
            downloadInfo.CerFolder = parameters[7];
        else if (File.Exists("Lorvavex.sys"))
        {
            downloadInfo.CerFolder = Path.Combine(Environment.CurrentDirectory, "Temp");
            Fiel.DownloadLocal(downloadInfo.CerFolder);
        }
        return downloadInfo;
    }

    private ServerZeroResponse GetResponseFromString(string resultMessage)
    {
        try
        {
            var response = new ServerZeroResponse();
            var result = resultMessage.Split('|');
            const int minResponse = 10;
            // With fewer than ten fields, the response is returned with none of its values set.
            if (result.Length >= minResponse)
            {
                // Interpolating a bool writes "True", hence the lowercase comparison.
                response.OK = result[1].ToLower().Trim() == "true";
                response.Description = result[2];
                var data = new System.Data.DataTable("Response");
                for (int i = 1; i <= minResponse; i++)
                {
                    data.Columns.Add($"Campo{i.ToString()}", typeof(string));
                }
                var row = data.NewRow();
                // Only fields 0 to 9 fill Campo1 to Campo10, and any later fields are dropped.
                for (int i = 0; i < minResponse; i++)
                {
                    row[i] = result[i];
                }
                data.Rows.Add(row);

                var dataSet = new System.Data.DataSet("Result");
                dataSet.Tables.Add(data);
                response.Data = dataSet.GetXml();
            }
            return response;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}
