/*
 * Builds the instruction toolbox from an ApiLibraryManager: one group per API category, each
 * holding an item per API, with empty groups dropped. It can also build a group of contact-type
 * logic operations from a fixed name list, keeping names that have a manual index entry. Every
 * item's tooltip comes from GetApiDescription, which loads the API's manual page in a WinForms
 * WebBrowser and decodes it by its declared charset. parseApiHtmlDescrition then extracts the
 * description text. Callbacks are wrapped in WeakEventHandler, either at creation or later through
 * the Register methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Programming.Library.ToolboxManager
{
    public class ProgrammingToolboxManager
    {
        private readonly ApiLibraryManager apiLibraryManager;
        private List<ProgrammingToolboxItem> apiToolboxGroup;
        public List<ProgrammingToolboxItem> APIToolboxGroup => apiToolboxGroup;
        protected DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// Only names that have an entry in APIIndexDictionary become items, and they appear in
        /// this list's order.
        /// </summary>
        private List<string> ContactTypeLogicOperationList = new List<string>
        {
            "&","|","^",
            "D&","D|","D^",
            "INV",
            "=",">","<","<>","<=",">=",
            "D=","D>","D<","D<>","D<=","D>=",
            "B","/B","DB","/DB",
            "F=","DF=","F<>","DF<>","F>","DF>",
            "F>=","DF>=","F<","DF<","F<=","DF<=",
            "$=","$<>","NED","PED",
            "Z=","Z>","Z<","Z<>","Z<=","Z>=",
            "DZ=","DZ>","DZ<","DZ<>","DZ<=","DZ>=",
            "ATMR","ATMRH","ATMRM"
        };

        /// <summary>
        /// The toolbox is built here, so APITypeList and ApiList must already be filled; later
        /// changes to the manager are not reflected.
        /// </summary>
        public ProgrammingToolboxManager(ApiLibraryManager apiLibraryManager, DeviceInfoObject deviceInfoObject)
        {
            this.deviceInfoObject = deviceInfoObject;
            this.apiLibraryManager = apiLibraryManager;
            ConvertAPILibraryToToolbox();
        }

        /// <summary>
        /// Covers only items one level below each group, and replaces any earlier callback on each.
        /// Group items get none, and each item gets its own wrapper around the method.
        /// </summary>
        public void RegisterDoubleClickEvent(EventHandler<ToolItemEventArgs> method)
        {
            foreach (ProgrammingToolboxItem toolboxItem in apiToolboxGroup)
            {
                foreach (ProgrammingToolboxItem item in toolboxItem.Nodes)
                {
                    item.ClickEventTrigger = new WeakEventHandler<ToolItemEventArgs>(method).Handler;
                }
            }
        }

        public void RegisterKeyDownEvent(EventHandler<ToolItemEventArgs> method)
        {
            foreach (ProgrammingToolboxItem toolboxItem in apiToolboxGroup)
            {
                foreach (ProgrammingToolboxItem item in toolboxItem.Nodes)
                {
                    item.KeydownEventTrigger =new WeakEventHandler<ToolItemEventArgs>(method).Handler;
                }
            }
        }


        /// <summary>
        /// Each call returns a new group keyed "PRG_Contact_Type_Logic_Operation". Its children
        /// carry APIs built here with only a name, type and manual key. Callbacks are attached at
        /// creation because the Register methods only walk APIToolboxGroup.
        /// </summary>
        public ProgrammingToolboxItem GenerateContactTypeLogicOperationList(EventHandler<ToolItemEventArgs> keyDownMethod, EventHandler<ToolItemEventArgs>doubleClickMethod)
        {
            ProgrammingToolboxItem genContactTypeLogicOperation = new ProgrammingToolboxItem
            {
                Key = "PRG_Contact_Type_Logic_Operation",
                GetToolTipText = GetApiDescription
            };

            foreach (string contactTypeLogicOperationName in ContactTypeLogicOperationList)
            {
                if (apiLibraryManager.APIIndexDictionary.ContainsKey(contactTypeLogicOperationName))
                {
                    var contactTypeLogicOperationApi = new ProgrammingApi
                    {
                        Name = contactTypeLogicOperationName,
                        Type = "Contact Type Logic Operation",
                        ManualKey = apiLibraryManager.APIIndexDictionary[contactTypeLogicOperationName]
                    };

                    genContactTypeLogicOperation.AddChildItem(new ProgrammingToolboxItem
                    {
                        DisplayName = contactTypeLogicOperationName,
                        GetToolTipText = GetApiDescription,
                        ItemType = typeof(ProgrammingApi),
                        AllowDrag = true,
                        APIData = contactTypeLogicOperationApi,
                        KeydownEventTrigger = new WeakEventHandler<ToolItemEventArgs>(keyDownMethod).Handler,
                        ClickEventTrigger = new WeakEventHandler<ToolItemEventArgs>(doubleClickMethod).Handler
                    });
                }
            }
            return genContactTypeLogicOperation;
        }

        /// <summary>
        /// The filter matches GenerateContactTypeLogicOperationList, but Type here uses underscores
        /// instead of the spaced text used there.
        /// </summary>
        public List<ProgrammingApi> GetContactTypeLogicOperationApis()
        {
            List<ProgrammingApi> contactTypeLogicOperationApis = new List<ProgrammingApi>();
            foreach (string contactTypeLogicOperationName in ContactTypeLogicOperationList)
            {
                if (apiLibraryManager.APIIndexDictionary.ContainsKey(contactTypeLogicOperationName))
                {
                    var contactTypeLogicOperationApi = new ProgrammingApi
                    {
                        Name = contactTypeLogicOperationName,
                        Type = "Contact_Type_Logic_Operation",
                        ManualKey = apiLibraryManager.APIIndexDictionary[contactTypeLogicOperationName]
                    };

                    contactTypeLogicOperationApis.Add(contactTypeLogicOperationApi);
                }
            }
            return contactTypeLogicOperationApis;
        }

        /// <summary>
        /// Keeps the cnt-th table row and returns the text of its last cell with tags removed, or
        /// "" when the row, cell or a '&gt;' cannot be found. With cnt 1,
        /// "&lt;tr&gt;&lt;td&gt;Name&lt;/td&gt;&lt;td class=x&gt;&lt;p&gt;Adds
        /// &lt;b&gt;two&lt;/b&gt; values&lt;/p&gt;&lt;/td&gt;&lt;/tr&gt;" yields "Adds two values".
        /// Entities are then decoded by HtmlDecode.
        /// </summary>
        private string parseApiHtmlDescrition(string txtHtml)
        {
            string strEndTag = "</td>";
            string strTextOld = "";
            string strText = "";
            int cnt = 2; //code, <tr> * 2
            int idx, idxTd;
            idx = idxTd = 0;
            if (txtHtml.IndexOf("DTD HTML") != -1)
            {
                cnt = 1; //Description , <tr> * 1
            }
            else
            {
                cnt = 2; //code, <tr> * 2
            }

            txtHtml = txtHtml.Replace("</TR>", "</tr>");
            txtHtml = txtHtml.Replace("</TD>", "</td>");
            txtHtml = txtHtml.Replace("</TD ", "</td ");

            // Each pass finds the next "</tr>" after the previous match, so idx ends at the start
            // of the cnt-th row's closing tag. Skipping strEndTag.Length works because "</td>" and
            // "</tr>" are equally long.
            for (int i = 0; i < cnt; i++)
            {
                if ((idx = txtHtml.IndexOf("</tr>", (idx == 0 ? idx : idx + strEndTag.Length))) == -1)
                {
                    return "";
                }
            }

            txtHtml = txtHtml.Substring(0, idx);


            if ((idx = txtHtml.LastIndexOf("</td>")) == -1)
            {
                return "";
            }
            txtHtml = txtHtml.Substring(0, idx);

            var htmlText = new List<string>();
            // Text before this last cell opening marks where fragment collection stops.
            idxTd = txtHtml.LastIndexOf("<td ");

            do
            {
                strTextOld = "";
                // Adjacent tags are cut off from the end: when '<' directly follows '>',
                // everything from that '>' on is dropped. For example, "two</b></p>" becomes
                // "two</b", and the loop stops there because 'o' precedes the '<'.
                while ((idx = txtHtml.LastIndexOf("<")) != -1 && idx != 0)
                {
                    if (txtHtml.Substring(idx - 1, 1) == ">")
                    {
                        txtHtml = txtHtml.Substring(0, idx - 1);
                    }
                    else
                    {
                        break;
                    }
                }

                if (idx == -1)
                {
                    return "";
                }

                // Cutting the remaining tag leaves text whose part after the last '>' is one
                // fragment, such as "two" after "<b>". Fragments are collected from last to first.
                txtHtml = txtHtml.Substring(0, idx);
                if ((idx = txtHtml.LastIndexOf(">")) == -1)
                {
                    return "";
                }


                // A '>' lying before the last "<td " belongs to an earlier cell, which ends the
                // walk.
                if (idx < idxTd)
                {
                    break;
                }
                strTextOld = txtHtml.Substring(idx + 1, txtHtml.Length - idx - 1);

                htmlText.Add(strTextOld);
            } while (true);

            // Walking the list backwards restores reading order, so "values", "two", "Adds" joins
            // to "Adds two values".
            for (int i = htmlText.Count - 1; i >= 0; i--)
            {
                strText += htmlText[i];
            }

            return System.Net.WebUtility.HtmlDecode(strText);
        }

        /// <summary>
        /// Returns the text after the first "charset=" up to the next double quote, so
        /// content="text/html; charset=utf-8" gives "utf-8". It returns "" when either marker is
        /// missing, and also for charset="utf-8", where the quote comes first.
        /// </summary>
        private string getCharSet(string htmlContent)
        {
            int idx = -1;

            if ((idx = htmlContent.IndexOf("charset=")) == -1)
            {
                return "";
            }

            htmlContent = htmlContent.Substring(idx + 8, htmlContent.Length - idx - 8);
            if ((idx = htmlContent.IndexOf('"')) == -1)
            {
                return "";
            }
            return htmlContent.Substring(0, idx);
        }

        /// <summary>
        /// Returns "" when the API has no manual key. The page URL is built from the device's
        /// product suffix, the manual key and the current UI culture. The page loads synchronously,
        /// with Application.DoEvents pumping messages until the browser reports Complete. Since
        /// ProgrammingToolboxItem.Description calls this on every read, each read reloads and
        /// reparses the page.
        /// </summary>
        private string GetApiDescription(string strApi)
        {

            string suffixName = ManualUtility.GetProductSuffix(deviceInfoObject?.ProductType);
            string strFile = "";

            if (!apiLibraryManager.TryGetProgrammingAPIManualKeyByName(strApi,out strFile))
            {
                return "";
            }

            string htmlName = ManualUtility.GetManulUrlByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, suffixName, strFile, UIFrameworkManager.LanguageManager.CurrentCulture);

            var webBrowser = new WebBrowser();//https://stackoverflow.com/questions/3202115/getting-charset-from-c-sharp-stream-reader
            webBrowser.Url = new Uri(htmlName);
            while (webBrowser.ReadyState != WebBrowserReadyState.Complete)
            {
                Application.DoEvents();
            }
            var sourceStream = webBrowser.DocumentStream;
            StreamReader streamReader;
            // The charset is read from DocumentText, and then the raw stream is rewound and
            // decoded again in that encoding. An unknown charset name makes Encoding.GetEncoding
            // throw.
            var charSet = getCharSet(webBrowser.DocumentText);
            if (charSet != "")
            {
                streamReader = new StreamReader(sourceStream, System.Text.Encoding.GetEncoding(charSet));
            }
            else
            {
                streamReader = new StreamReader(sourceStream, System.Text.Encoding.Default);
            }
            sourceStream.Position = 0;
            string txt = streamReader.ReadToEnd();
            webBrowser.Dispose();

            return parseApiHtmlDescrition(txt);
        }

        /// <summary>
        /// Group keys are "PRG_" plus the category with its first "/" removed, so "Data/Move" gives
        /// "PRG_DataMove" and "A/B/C" gives "PRG_AB/C". APIs find their group through the same
        /// transform of Type. Every API category must therefore appear exactly once in APITypeList:
        /// SingleOrDefault returns null for a missing group, and throws for a duplicated key.
        /// </summary>
        private void ConvertAPILibraryToToolbox()
        {
            //Prepare ProgrammingToolbox
            apiToolboxGroup = new List<ProgrammingToolboxItem>();
            foreach (string apiType in apiLibraryManager.APITypeList)
            {
                if (apiType.Contains(@"/"))
                {
                    string apiString = apiType.Remove(apiType.IndexOf(@"/"), 1);
                    APIToolboxGroup.Add(new ProgrammingToolboxItem
                    {
                        Key = "PRG_" + apiString,
                        GetToolTipText = GetApiDescription
                    });
                }
                else
                {
                    APIToolboxGroup.Add(new ProgrammingToolboxItem
                    {
                        Key = "PRG_" + apiType,
                        GetToolTipText = GetApiDescription
                    });
                }
            }

            // Add child
            foreach (var api in apiLibraryManager.ApiList)
            {
                if (api.Type.Contains("/"))
                {
                    var apiString = api.Type.Remove(api.Type.IndexOf("/"), 1);
                    APIToolboxGroup
                        .SingleOrDefault(x => x.Key == ("PRG_" + apiString))
                        .AddChildItem(new ProgrammingToolboxItem
                        {
                            DisplayName = api.Name,
                            GetToolTipText = GetApiDescription,
                            ItemType = typeof(ProgrammingApi),
                            AllowDrag = true,
                            APIData = api
                        });
                }
                else
                {
                    APIToolboxGroup.SingleOrDefault(x => x.Key == ("PRG_" + api.Type))
                        .AddChildItem(new ProgrammingToolboxItem
                        {
                            DisplayName = api.Name,
                            GetToolTipText = GetApiDescription,
                            ItemType = typeof(ProgrammingApi),
                            AllowDrag = true,
                            APIData = api
                        });
                }
            }

            //Remove empty folder

            foreach (var item in APIToolboxGroup.ToList())
            {
                // Looping over a ToList copy lets groups be removed during the walk; categories
                // with no APIs, for example because all were excluded, disappear here.
                if (!item.Nodes.Any())
                {
                    APIToolboxGroup.Remove(item);
                }
            }
        }
    }

    /// <summary>
    /// Carries the API of the item that raised the event and, for key presses, the key. With the
    /// one-argument constructor, as used for double-clicks, Key stays at its default, Key.None.
    /// </summary>
    public class ToolItemEventArgs : EventArgs
    {
        /// <summary>
        /// 事件參數的API
        /// </summary>
        public ProgrammingApi API { get; private set; }
        /// <summary>
        /// 按鍵
        /// </summary>
        public Key Key { get; private set; }

        public ToolItemEventArgs(ProgrammingApi api)
        {
            this.API = api;
        }

        public ToolItemEventArgs(ProgrammingApi api, Key key)
        {
            this.API = api;
            this.Key = key;
        }

    }

}
