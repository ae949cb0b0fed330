/*
 * Reads product information from the vendor website and exposes URLs and values derived from it.
 * GetWebPage does every fetch synchronously. RetrieveLatestBuildDate scans the support page for
 * the latest build date and an optional value in an HTML comment, and stores them in static fields
 * that the matching properties return. The license methods share one cached information page: each
 * fetches it the first time it finds the cache empty, then finds the line for a key's first seven
 * characters and reads fields separated by dashes. Nothing here locks, so the shared fields assume
 * callers do not race.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

public static class AppUpdates
{
    public const int DAYS_SINCE_LAST_BUILD_ALLOWED = 7;

    /// <summary>
    /// File name that SupportUrl appends to the website address; RetrieveLatestBuildDate downloads
    /// that page.
    /// </summary>
    public const String SupportPage = "support.html";

    /// <summary>
    /// Cached body of the information page. It is empty until RetrieveAppInformation returns text,
    /// so after a failed fetch the next license call tries again.
    /// </summary>
    private static String _csharpConverterPage = "";

    /// <summary>
    /// One client shared by every request in this class; Send is synchronous, so each fetch blocks
    /// the calling thread.
    /// </summary>
    private static readonly HttpClient _httpClient = new HttpClient();

    /// <summary>
    /// Returns the response body for a successful status and an empty string in every other case,
    /// so callers only need to test the length. Exceptions never escape.
    /// </summary>
    public static String GetWebPage(String url)
    {
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            using HttpResponseMessage response = _httpClient.Send(request);
            // A non-success status skips the retry below and goes straight to the empty result;
            // only an exception leads to a second attempt.
            if (response != null && response.IsSuccessStatusCode)
            {
                using var reader = new System.IO.StreamReader(response.Content.ReadAsStream());
                // The reader decodes the stream and returns the whole body as one string.
                return reader.ReadToEnd();
            }
        }
        catch
        {
            // After an exception, waits two seconds and tries exactly once more; a second failure
            // is swallowed.
            Task.Delay(2000).Wait();
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Get, url);
                using HttpResponseMessage response = _httpClient.Send(request);
                if (response != null && response.IsSuccessStatusCode)
                {
                    using var reader = new System.IO.StreamReader(response.Content.ReadAsStream());
                    return reader.ReadToEnd();
                }
            }
            catch
            { }
        }
        return "";
    }

    /// <summary>
    /// Display text of the latest build: the long date string after a good parse, the raw page text
    /// after a failed parse, and empty when nothing was found.
    /// </summary>
    private static String _latestBuildDate = "";
    private static DateTime _latestBuildDateValue = DateTime.MinValue;
    /// <summary>
    /// Value read from the ticks comment; it stays 0 unless both the date parse and this parse
    /// succeed.
    /// </summary>
    private static long _latestBuildTicksValue = 0;
    /// <summary>
    /// Set only when the support page was fetched but holds neither form of the build text. An
    /// empty page leaves it false.
    /// </summary>
    private static bool _appNotFoundOnWebsite;

    /// <summary>
    /// Fills the latest-build fields from the support page. Any exception is swallowed, and in that
    /// case the closing tree line is not written.
    /// </summary>
    public static void RetrieveLatestBuildDate()
    {
        ConversionHistory.AddTreeLine("+ RetrieveLatestBuildDate");
        try
        {
            // An empty page skips the parsing below, so the fields keep their earlier values.
            String page = GetWebPage(SupportUrl);
            if (page.Length > 0)
            {
                // The index points just past the lead-in text, at the first character of the date.
                int index = GetLatestBuildTextStartingIndex(page, AppCore.ProductName);
                if (index > -1)
                {
                    // The date runs up to the next period. For example, with a lead-in ending at
                    // 120 and the next '.' at 135, the 15 characters from 120 are taken.
                    int buildEndIndex = page.IndexOf('.', index);
                    if (buildEndIndex > -1)
                    {
                        int count = buildEndIndex - index;
                        String date = page.Substring(index, count);
                        // The page's date is English text, so it is parsed in the invariant culture
                        // whatever the machine's. The parsed value is stored directly in the field,
                        // so a failed parse leaves it at default(DateTime).
                        if (DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out _latestBuildDateValue))
                        {
                            // The display string is the parsed value formatted in the current
                            // culture's long date pattern.
                            _latestBuildDate = _latestBuildDateValue.ToLongDateString();

                            // The search starts at the date, so only a ticks comment after the
                            // build text is used.
                            int ticksStartIndex = TextUtil.IndexOfOrdinal(page, "<!-- ticks:", index);
                            if (ticksStartIndex > -1)
                            {
                                int ticksEndIndex = TextUtil.IndexOfOrdinal(page, "-->", ticksStartIndex);
                                if (ticksEndIndex > -1)
                                {
                                    // The value lies between the end of "<!-- ticks:" and "-->";
                                    // Trim removes the spaces around it.
                                    int startTicksValueIndex = ticksStartIndex + "<!-- ticks:".Length;
                                    String ticksStr = page.Substring(startTicksValueIndex, ticksEndIndex - startTicksValueIndex).Trim();
                                    long ticks;
                                    if (Int64.TryParse(ticksStr, out ticks))
                                    {
                                        _latestBuildTicksValue = ticks;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Keeps the unparsed text so that LatestBuildDate still has something
                            // to show.
                            _latestBuildDate = date;
                        }
                    }
                }
                else
                {
                    // Neither the current-version text nor the down-level text was found for this
                    // product name.
                    _appNotFoundOnWebsite = true;
                }
            }
            ConversionHistory.AddTreeLine("- RetrieveLatestBuildDate");
        }
        catch
        { }
    }

    public static bool AppNotFoundOnWebsite
    {
        get
        {
            return _appNotFoundOnWebsite;
        }
    }

    public static void RetrieveAppInformation()
    {
        // Replaces the cache unconditionally; if the fetch fails, the cache becomes empty again.
        _csharpConverterPage = GetWebPage(AppUpdates.LorriVikWebsite + "/" + AppConversion.GetAppInformationPageName());
    }

    public static String LorriVikWebsite
    {
        get
        {
            // Reads the address from the app settings and uses the built-in default when no entry
            // exists.
            return Common.AppSettings.GetString("website_address", "https://www.converter-vendor.example");
        }
    }

    public static String LatestVersionUrl
    {
        get
        {
            // The conversion flags are tested in this fixed order and the first true one wins, so
            // if several were set the earlier one would decide.
            if (AppCore.CPlusToCSharpConversion)
            {
                return AppUpdates.LorriVikWebsite + "/product-details/cplus-to-csharp-converter.html";
            }
            if (AppCore.CPlusToJavaConversion)
            {
                return AppUpdates.LorriVikWebsite + "/product-details/cplus-to-java-converter.html";
            }
            if (AppCore.CPlusToPythonConversion)
            {
                return AppUpdates.LorriVikWebsite + "/product-details/cplus-to-python-converter.html";
            }
            if (AppCore.CSharpToCPlusConversion)
            {
                return AppUpdates.LorriVikWebsite + "/product-details/csharp-to-cplus-converter.html";
            }
            if (AppCore.CSharpToJavaConversion)
            {
                return AppUpdates.LorriVikWebsite + "/product-details/csharp-to-java-converter.html";
            }
            if (AppCore.CSharpToPythonConversion)
            {
                return AppUpdates.LorriVikWebsite + "/product-details/csharp-to-python-converter.html";
            }
            if (AppCore.VisualBasicToCSharpConversion)
            {
                return AppUpdates.LorriVikWebsite + "/product-details/vb-to-csharp-converter.html";
            }
            if (AppCore.CSharpToVisualBasicConversion)
            {
                return AppUpdates.LorriVikWebsite + "/product-details/csharp-to-vb-converter.html";
            }
            if (AppCore.JavaToCPlusConversion)
            {
                return AppUpdates.LorriVikWebsite + "/product-details/java-to-cplus-converter.html";
            }
            if (AppCore.JavaToCSharpConversion)
            {
                return AppUpdates.LorriVikWebsite + "/product-details/java-to-csharp-converter.html";
            }
            if (AppCore.JavaToPythonConversion)
            {
                return AppUpdates.LorriVikWebsite + "/product-details/java-to-python-converter.html";
            }
            // No conversion flag is set: the result is an empty string, not a URL.
            return "";
        }
    }

    public static String DownloadUrl
    {
        get
        {
            // Uses the same flag order as LatestVersionUrl, so both properties agree on the
            // product when more than one flag is set.
            if (AppCore.CPlusToCSharpConversion)
            {
                return AppUpdates.LorriVikWebsite + "/download/download-cplus-to-csharp-converter.html";
            }
            if (AppCore.CPlusToJavaConversion)
            {
                return AppUpdates.LorriVikWebsite + "/download/download-cplus-to-java-converter.html";
            }
            if (AppCore.CPlusToPythonConversion)
            {
                return AppUpdates.LorriVikWebsite + "/download/download-cplus-to-python-converter.html";
            }
            if (AppCore.CSharpToCPlusConversion)
            {
                return AppUpdates.LorriVikWebsite + "/download/download-csharp-to-cplus-converter.html";
            }
            if (AppCore.CSharpToJavaConversion)
            {
                return AppUpdates.LorriVikWebsite + "/download/download-csharp-to-java-converter.html";
            }
            if (AppCore.CSharpToPythonConversion)
            {
                return AppUpdates.LorriVikWebsite + "/download/download-csharp-to-python-converter.html";
            }
            if (AppCore.VisualBasicToCSharpConversion)
            {
                return AppUpdates.LorriVikWebsite + "/download/download-instant-csharp.html";
            }
            if (AppCore.CSharpToVisualBasicConversion)
            {
                return AppUpdates.LorriVikWebsite + "/download/download-instant-vb.html";
            }
            if (AppCore.JavaToCPlusConversion)
            {
                return AppUpdates.LorriVikWebsite + "/download/download-java-to-cplus-converter.html";
            }
            if (AppCore.JavaToCSharpConversion)
            {
                return AppUpdates.LorriVikWebsite + "/download/download-java-to-csharp-converter.html";
            }
            if (AppCore.JavaToPythonConversion)
            {
                return AppUpdates.LorriVikWebsite + "/download/download-java-to-python-converter.html";
            }
            // As with LatestVersionUrl, an empty result means no conversion flag was set.
            return "";
        }
    }

    public static String SupportUrl
    {
        get
        {
            // Built from the configured address, so changing the website setting also moves the
            // support page that RetrieveLatestBuildDate reads.
            return AppUpdates.LorriVikWebsite + "/" + SupportPage;
        }
    }

    public static String SupportEmail
    {
        get
        {
            // A mailto URI suited to a link, not a bare address.
            return "mailto:info@converter-vendor.example";
        }
    }

    public static String LatestBuildDate
    {
        get
        {
            if (_latestBuildDate.Length > 0)
            {
                return _latestBuildDate;
            }

            // Shown before RetrieveLatestBuildDate finds anything, or when it fails.
            return "<not available>";
        }
    }

    public static DateTime LatestBuildDateValue
    {
        get
        {
            // DateTime.MinValue before any retrieval, and default(DateTime) after a failed parse,
            // which is the same value.
            return _latestBuildDateValue;
        }
    }

    /// <summary>
    /// 0 when no ticks comment was read.
    /// </summary>
    public static long LatestBuildTicksValue
    {
        get
        {
            return _latestBuildTicksValue;
        }
    }

    /// <summary>
    /// Looks for the current-version sentence first and passes its position to GetLatestBuildIndex,
    /// which falls back to the down-level wording when it is missing.
    /// </summary>
    private static int GetLatestBuildTextStartingIndex(String page, String productName)
    {
        int count = GetCopyrightIndex(page, productName);
        return GetLatestBuildIndex(page, productName, count);
    }

    public static String GetCurrentVersionText(String productName)
    {
        // The product name sits inside bold tags, so a page must contain this exact HTML for the
        // search to match.
        return "The current version of <b>" + productName + "</b> is ";
    }

    public static String LatestBuildDateText
    {
        get
        {
            return "The latest build is ";
        }
    }

    /// <summary>
    /// Ordinal position of the current-version sentence, or -1.
    /// </summary>
    public static int GetCopyrightIndex(String page, String productName)
    {
        return TextUtil.IndexOfOrdinal(page, GetCurrentVersionText(productName));
    }

    /// <summary>
    /// Returns the position just after the lead-in text, or -1. For example, a match at 100 with
    /// the 20-character "The latest build is " gives 120.
    /// </summary>
    public static int GetLatestBuildIndex(String page, String productName, int copyrightIndex)
    {
        if (copyrightIndex > -1)
        {
            String latestBuildText = LatestBuildDateText;
            // The search starts at the current-version sentence, so an earlier occurrence on the
            // page is ignored. If this text is missing, the result is -1 and the down-level
            // wording is not tried.
            int count = TextUtil.IndexOfOrdinal(page, latestBuildText, copyrightIndex);
            if (count > -1)
            {
                return count + latestBuildText.Length;
            }
        }
        else // down level page
        {
            // Older pages state the date in a single sentence that names the product, searched
            // from the start of the page.
            String beforeBuildDateText = "The latest build date for <b>" + productName + "</b> is ";
            int count = TextUtil.IndexOfOrdinal(page, beforeBuildDateText, 0);
            if (count > -1)
            {
                return count + beforeBuildDateText.Length;
            }
        }
        return -1;
    }

    /// <summary>
    /// DebuggerHidden stops the debugger from stepping into this method and from breaking inside
    /// it.
    /// </summary>
    [DebuggerHidden]
    public static long GetLicenseTicks(String licenseKey, out bool keyNotFound, out bool keyDisabled)
    {
        keyNotFound = false;
        keyDisabled = false;

        if (_csharpConverterPage.Length == 0)
        {
            RetrieveAppInformation();
        }

        if (_csharpConverterPage.Length > 0)
        {
            // Entries are found by the key's first seven characters followed by a dash.
            int keyIndex = TextUtil.IndexOfOrdinal(_csharpConverterPage, licenseKey.Substring(0, 7) + "-");
            if (keyIndex == -1)
            {
                keyNotFound = true;
            }
            else
            {
                // Takes the first dash at or after the match as the start of the entry.
                int dashIndex = _csharpConverterPage.IndexOf('-', keyIndex);
                if (dashIndex > -1)
                {
                    // Tries CRLF first and falls back to LF only when there is no CRLF after the
                    // dash. An entry on a last line with no line break is not read.
                    int lineEndIndex = TextUtil.IndexOfOrdinal(_csharpConverterPage, "\r\n", dashIndex);
                    if (lineEndIndex == -1)
                    {
                        lineEndIndex = TextUtil.IndexOfOrdinal(_csharpConverterPage, "\n", dashIndex);
                    }
                    if (lineEndIndex > -1)
                    {
                        // The length reaches the first line-break character, which Trim then
                        // removes. For a line "ABCDEFG-500-3-12*x", the entry is "500-3-12*x".
                        String entry = _csharpConverterPage.Substring(dashIndex + 1, lineEndIndex - dashIndex).Trim();
                        // An entry that starts with "0-" marks the key as disabled and returns 0.
                        if (TextUtil.StartsWithOrdinal(entry, "0-"))
                        {
                            keyDisabled = true;
                            return 0;
                        }

                        // For "500-3-12*x" the value is "500", which gives 500. With no dash, the
                        // whole entry must parse.
                        int valueEndIndex = entry.IndexOf('-');
                        try
                        {
                            if (valueEndIndex > -1)
                            {
                                return Convert.ToInt64(entry.Substring(0, valueEndIndex));
                            }
                            return Convert.ToInt64(entry);
                        }
                        catch
                        {
                            // Text that is not a number yields 0 instead of an exception.
                            return 0;
                        }
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Reads the second and third dash-separated fields of the key's entry. Both outputs stay 0
    /// when the entry or a field cannot be read or parsed, and like GetLicenseTicks it needs at
    /// least seven characters in the key.
    /// </summary>
    [DebuggerHidden]
    public static void GetLicenseNumbers(String licenseKey, out int firstNumber, out int secondNumber)
    {
        firstNumber = 0;
        secondNumber = 0;

        if (_csharpConverterPage.Length == 0)
        {
            RetrieveAppInformation();
        }

        if (_csharpConverterPage.Length > 0)
        {
            int keyIndex = TextUtil.IndexOfOrdinal(_csharpConverterPage, licenseKey.Substring(0, 7) + "-");
            if (keyIndex > -1)
            {
                int dashIndex = _csharpConverterPage.IndexOf('-', keyIndex);
                if (dashIndex > -1)
                {
                    int lineEndIndex = TextUtil.IndexOfOrdinal(_csharpConverterPage, "\r\n", dashIndex);
                    if (lineEndIndex == -1)
                    {
                        lineEndIndex = TextUtil.IndexOfOrdinal(_csharpConverterPage, "\n", dashIndex);
                    }
                    if (lineEndIndex > -1)
                    {
                        // The entry is cut and trimmed the same way as in GetLicenseTicks.
                        String entry = _csharpConverterPage.Substring(dashIndex + 1, lineEndIndex - dashIndex).Trim();
                        int firstDashIndex = entry.IndexOf('-');
                        if (firstDashIndex > -1)
                        {
                            int secondDashIndex = entry.IndexOf('-', firstDashIndex + 1);
                            if (secondDashIndex > -1)
                            {
                                // For "500-3-12*x" the dashes are at 3 and 5, so Substring(4, 1)
                                // gives "3". TryParse sets 0 on failure.
                                Int32.TryParse(entry.Substring(firstDashIndex + 1, secondDashIndex - firstDashIndex - 1), out firstNumber);

                                // A '*' ends the third field; for "500-3-12*x" the star at 8 gives
                                // Substring(6, 2), which is "12".
                                int starIndex = entry.IndexOf('*', secondDashIndex + 1);
                                if (starIndex > -1)
                                {
                                    Int32.TryParse(entry.Substring(secondDashIndex + 1, starIndex - secondDashIndex - 1), out secondNumber);
                                }
                                else
                                {
                                    // With no star, the third field runs to the end of the entry.
                                    Int32.TryParse(entry.Substring(secondDashIndex + 1), out secondNumber);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// DebuggerHidden: the debugger neither steps into nor stops in this method.
    /// </summary>
    [DebuggerHidden]
    public static bool LicenseHasTag(String licenseKey, String tag)
    {
        if (tag.Length > 0 && licenseKey.Length > 7)
        {
            if (_csharpConverterPage.Length == 0)
            {
                RetrieveAppInformation();
            }

            if (_csharpConverterPage.Length > 0)
            {
                int keyIndex = TextUtil.IndexOfOrdinal(_csharpConverterPage, licenseKey.Substring(0, 7) + "-");
                if (keyIndex > -1)
                {
                    // The line is measured from the key match rather than from the dash, so the
                    // prefix is part of the searched text.
                    int lineEndIndex = TextUtil.IndexOfOrdinal(_csharpConverterPage, "\r\n", keyIndex);
                    if (lineEndIndex == -1)
                    {
                        lineEndIndex = TextUtil.IndexOfOrdinal(_csharpConverterPage, "\n", keyIndex);
                    }
                    if (lineEndIndex > -1)
                    {
                        // The length includes the first line-break character, which Trim removes.
                        String line = _csharpConverterPage.Substring(keyIndex, 1 + lineEndIndex - keyIndex).Trim();
                        if (line.Contains("*" + tag))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}
