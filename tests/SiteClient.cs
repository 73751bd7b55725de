// Drives the running site over HTTP the way a browser does: pages, session cookie, Web Forms postbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Welririx.MeterManagement.Water.Tests
{
    /// <summary>One browser session against the site at WRX_SITE (default http://127.0.0.1:8080).</summary>
    public class SiteClient
    {
        #region Fields and Properties

        private static readonly Regex m_rxTag = new Regex(@"<(input|select|textarea)\b((?:[^>""']|""[^""]*""|'[^']*')*)>", RegexOptions.IgnoreCase);
        private static readonly Regex m_rxAttribute = new Regex(@"([\w:.\-]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?");
        private static readonly Regex m_rxOption = new Regex(@"<option\b((?:[^>""']|""[^""]*""|'[^']*')*)>([^<]*)", RegexOptions.IgnoreCase);
        private static readonly Regex m_rxName = new Regex(@"\sname\s*=\s*[""']([^""']*)[""']", RegexOptions.IgnoreCase);
        private static readonly string m_sBASE_URL = (Environment.GetEnvironmentVariable("WRX_SITE") ?? "http://127.0.0.1:8080").TrimEnd('/') + "/";
        private readonly CookieContainer m_objCookies = new CookieContainer();

        /// <summary>The markup of the last page.</summary>
        public string Html { get; private set; } = "";

        /// <summary>The address of the last page (after redirects).</summary>
        public string Url { get; private set; }

        /// <summary>The HTTP status of the last page.</summary>
        public HttpStatusCode Status { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>Opens a page: an address relative to the last page or the site root, or a full one.</summary>
        public string Get(string p_sUrl)
        {
            return Send(new Uri(new Uri(Url ?? m_sBASE_URL), p_sUrl), null);
        }

        /// <summary>
        /// Raises an event as the page's script does: sets __WRXSOURCE (the full name of the control whose
        /// name ends with the part), __WRXMETHOD and __WRXARG and submits the form. Overrides change field
        /// values by name part; a null value leaves the field out (an unchecked box), "on" checks a box.
        /// </summary>
        public string Raise(string p_sSourcePart, string p_sMethod, string p_sArg = "", Dictionary<string, string> p_objOverrides = null)
        {
            List<KeyValuePair<string, string>> arFields = FormFields();
            SetField(arFields, "__WRXSOURCE", FullName(p_sSourcePart) ?? p_sSourcePart);
            SetField(arFields, "__WRXMETHOD", p_sMethod);
            SetField(arFields, "__WRXARG", p_sArg ?? "");
            foreach (KeyValuePair<string, string> objOverride in p_objOverrides ?? new Dictionary<string, string>())
            {
                SetField(arFields, FullName(objOverride.Key) ?? objOverride.Key, objOverride.Value);
            }
            string sBody = string.Join("&", arFields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            Match objForm = Regex.Match(Html, @"<form\b[^>]*\baction\s*=\s*[""']([^""']*)[""']", RegexOptions.IgnoreCase);
            return Send(new Uri(new Uri(Url), objForm.Success ? WebUtility.HtmlDecode(objForm.Groups[1].Value) : ""), sBody);
        }

        /// <summary>The full (decorated) name of the first control on the page named part or ending with "$" + part.</summary>
        public string FullName(string p_sNamePart)
        {
            return m_rxName.Matches(Html).Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value))
                .FirstOrDefault(n => n == p_sNamePart || n.EndsWith("$" + p_sNamePart));
        }

        /// <summary>The value the page shows in a field (disabled ones too); null for an unchecked box or no such field.</summary>
        public string Field(string p_sNamePart)
        {
            string sName = FullName(p_sNamePart);
            return FormFields(true).Where(f => f.Key == sName).Select(f => f.Value).FirstOrDefault();
        }

        /// <summary>Whether the field's tag carries the disabled attribute.</summary>
        public bool Disabled(string p_sNamePart)
        {
            string sName = FullName(p_sNamePart);
            return m_rxTag.Matches(Html).Cast<Match>().Select(m => Attributes(m.Groups[2].Value))
                .Any(a => a.ContainsKey("name") && a["name"] == sName && a.ContainsKey("disabled"));
        }

        /// <summary>The fields that the page's form would post, in page order (disabled ones only when asked).</summary>
        public List<KeyValuePair<string, string>> FormFields(bool p_bWithDisabled = false)
        {
            List<KeyValuePair<string, string>> arFields = new List<KeyValuePair<string, string>>();
            foreach (Match objTag in m_rxTag.Matches(Html))
            {
                Dictionary<string, string> objAttributes = Attributes(objTag.Groups[2].Value);
                string sTag = objTag.Groups[1].Value.ToLowerInvariant(), sRest = Html.Substring(objTag.Index + objTag.Length), sName, sValue, sType;
                objAttributes.TryGetValue("value", out sValue);
                sType = objAttributes.TryGetValue("type", out sType) ? sType.ToLowerInvariant() : "text";
                bool bBox = sType == "checkbox" || sType == "radio", bMultiple = objAttributes.ContainsKey("multiple");
                if (!objAttributes.TryGetValue("name", out sName) || (objAttributes.ContainsKey("disabled") && !p_bWithDisabled)
                    || "submit button image reset file".Split(' ').Contains(sType) || (bBox && !objAttributes.ContainsKey("checked")))
                {
                    continue;
                }
                if (sTag == "select")
                {
                    List<Match> arOptions = m_rxOption.Matches(Before(sRest, "</select")).Cast<Match>().ToList();
                    List<Match> arSelected = arOptions.Where(m => Attributes(m.Groups[1].Value).ContainsKey("selected")).Take(bMultiple ? int.MaxValue : 1).ToList();
                    arFields.AddRange((arSelected.Count > 0 || bMultiple ? arSelected : arOptions.Take(1)).Select(m => new KeyValuePair<string, string>(sName,
                        Attributes(m.Groups[1].Value).TryGetValue("value", out sValue) ? sValue : WebUtility.HtmlDecode(m.Groups[2].Value).Trim())));
                    continue;
                }
                sValue = sTag == "textarea" ? Regex.Replace(WebUtility.HtmlDecode(Before(sRest, "</textarea")), @"^\r?\n", "") : sValue;
                arFields.Add(new KeyValuePair<string, string>(sName, sValue ?? (bBox ? "on" : "")));
            }
            return arFields;
        }

        #endregion

        #region Private Methods

        private static string Before(string p_sText, string p_sEnd)
        {
            int iEnd = p_sText.IndexOf(p_sEnd, StringComparison.OrdinalIgnoreCase);
            return iEnd < 0 ? p_sText : p_sText.Substring(0, iEnd);
        }

        private static Dictionary<string, string> Attributes(string p_sAttributes)
        {
            return m_rxAttribute.Matches(p_sAttributes).Cast<Match>().GroupBy(m => m.Groups[1].Value, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key,
                g => WebUtility.HtmlDecode(g.First().Groups[2].Value + g.First().Groups[3].Value + g.First().Groups[4].Value), StringComparer.OrdinalIgnoreCase);
        }

        private static void SetField(List<KeyValuePair<string, string>> p_arFields, string p_sName, string p_sValue)
        {
            int iIndex = p_arFields.FindIndex(f => f.Key == p_sName);
            p_arFields.RemoveAll(f => f.Key == p_sName);
            // Several values (several rows picked in a grid) are given one a line.
            foreach (string sValue in p_sValue == null ? new string[0] : Enumerable.Reverse(p_sValue.Split('\n')))
            {
                p_arFields.Insert(iIndex < 0 ? p_arFields.Count : iIndex, new KeyValuePair<string, string>(p_sName, sValue));
            }
        }

        private string Send(Uri p_objUri, string p_sBody)
        {
            HttpWebRequest objRequest = (HttpWebRequest)WebRequest.Create(p_objUri);
            objRequest.CookieContainer = m_objCookies;
            objRequest.AllowAutoRedirect = false;
            objRequest.Timeout = objRequest.ReadWriteTimeout = 300000;
            objRequest.ServicePoint.Expect100Continue = false;
            if (p_sBody != null)
            {
                byte[] arBody = Encoding.UTF8.GetBytes(p_sBody);
                objRequest.Method = "POST";
                objRequest.ContentType = "application/x-www-form-urlencoded";
                using (Stream objStream = objRequest.GetRequestStream())
                {
                    objStream.Write(arBody, 0, arBody.Length);
                }
            }
            HttpWebResponse objResponse;
            try
            {
                objResponse = (HttpWebResponse)objRequest.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                objResponse = (HttpWebResponse)ex.Response;
            }
            string sLocation;
            using (objResponse)
            using (StreamReader objReader = new StreamReader(objResponse.GetResponseStream(), Encoding.UTF8))
            {
                Status = objResponse.StatusCode;
                Html = objReader.ReadToEnd();
                Url = p_objUri.ToString();
                sLocation = objResponse.Headers["Location"];
            }
            // The redirect is followed once the response is closed, so that its connection is free again.
            if ((int)Status / 100 == 3 && sLocation != null)
            {
                return Send(new Uri(p_objUri, sLocation), null);
            }
            if ((int)Status >= 500)
            {
                string sText = Regex.Replace(Html, @"<(style|script)\b.*?</\1>|<[^>]*>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                throw new InvalidOperationException(Url + " answered " + (int)Status + ": " + Regex.Replace(WebUtility.HtmlDecode(sText), @"\s+", " ").Trim());
            }
            return Html;
        }

        #endregion
    }
}
