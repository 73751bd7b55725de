// Stand-in for the product's Welririx.Core.DataOutput folder picker: browses the server's folders
// from the given path and returns the chosen folder to the caller.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.DataOutput
{
    /// <summary>Picks a folder on the server.</summary>
    public class DirectoryFolderPathSearchApplet : VisualApplet, ICodeView
    {
        /// <summary>
        /// Keeps the browsed folder in view state under one key. InitView walks up from the given
        /// path to the nearest folder that exists, or uses the temp folder when none does.
        /// RenderFolders links the folder's parent and its sorted subfolders to OnOpenFolder, which
        /// moves only into a folder that exists. OnSelectFolder closes with the current folder.
        /// </summary>
        private const string m_SVFOLDER = "Folder";

        /// <summary>Opens at the given path, or at the nearest folder above it that exists.</summary>
        public override Result InitView(object p_objPath)
        {
            string sFolder = Converter.CastToString(p_objPath).Trim();
            while (sFolder.Length > 0 && !Directory.Exists(sFolder))
            {
                sFolder = Path.GetDirectoryName(sFolder) ?? "";
            }
            SaveStateValue(m_SVFOLDER, sFolder.Length == 0 ? Path.GetTempPath() : sFolder);
            SetViewTabTitle("Select Folder");
            return SetViewPage("DirectoryFolderPathSearch");
        }

        private string Folder { get { return Converter.CastToString(GetStateValue(m_SVFOLDER)); } }

        public void BuildView(Control p_objContainer)
        {
            p_objContainer.Controls.Add(new CodeViewControl(RenderFolders));
        }

        private string RenderFolders()
        {
            StringBuilder sbHtml = new StringBuilder("<div class=\"wrx-folders\"><p>Folder: <b id=\"wrxFolder\">" + HttpUtility.HtmlEncode(Folder) + "</b></p><ul>");
            DirectoryInfo objParent = Directory.GetParent(Folder);
            if (objParent != null)
            {
                sbHtml.Append("<li><a href=\"#\" onclick=\"" + CodeViewControl.Raise("OnOpenFolder", objParent.FullName) + ";return false;\">..</a></li>");
            }
            foreach (string sChild in SafeFolders(Folder))
            {
                sbHtml.Append("<li><a href=\"#\" class=\"wrx-folder\" onclick=\"" + CodeViewControl.Raise("OnOpenFolder", sChild) + ";return false;\">" + HttpUtility.HtmlEncode(Path.GetFileName(sChild)) + "</a></li>");
            }
            sbHtml.Append("</ul><button type=\"button\" onclick=\"" + CodeViewControl.Raise("OnSelectFolder", "") + "\">Select</button> ");
            sbHtml.Append("<button type=\"button\" onclick=\"" + CodeViewControl.Raise("OnCancelFolder", "") + "\">Cancel</button></div>");
            return sbHtml.ToString();
        }

        private static string[] SafeFolders(string p_sFolder)
        {
            try { return Directory.GetDirectories(p_sFolder).OrderBy(s => s).ToArray(); }
            catch (Exception) { return new string[0]; }
        }

        /// <summary>Moves into a folder.</summary>
        public Result OnOpenFolder(string p_sFolder)
        {
            if (Directory.Exists(p_sFolder))
            {
                SaveStateValue(m_SVFOLDER, p_sFolder);
            }
            return Result.Success;
        }

        /// <summary>Returns the current folder to the caller.</summary>
        public Result OnSelectFolder()
        {
            return Close(new object[] { Folder });
        }

        public Result OnCancelFolder()
        {
            return CloseView();
        }
    }
}
