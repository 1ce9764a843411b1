/*
 * Builds and draws a web screen that links an approval code to a logon ID, with a paged grid of
 * records under it. OnInit must run first: it reads the request's status store, opens the shared
 * StreamContext, and builds panels, lookup options, the fixed input fields, custom-defined fields
 * and permission-gated audit captions, then hands the form and grid to a Window. setValue copies
 * control text into the entity, and getValue copies the entity back into the controls and into
 * panel slots. Render builds the toolbar and writes the view status and stage back to the status
 * store, window and grid. It then adds filter clauses, processes the grid and renders the window.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Dot.StreamObject;
using Ixlelin.Framework;

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// Each control is a field, so that OnInit can set it up, setValue and getValue can move data
    /// through it, and Render can update it on the same instance.
    /// </summary>
    public class UID02148AV
    {
        /// <summary>
        /// Used as the source tag in the ZZTrace calls in OnInit and Render.
        /// </summary>
        private const string ZFILE_NAME = "UID02148AV";

        /// <summary>
        /// Passed to the grid panel as its ZZMUKI_EDITION in OnInit.
        /// </summary>
        private const string IXLELIN_EDITION = "MIN";

		/// <summary>
		/// Created in OnInit; every field control, custom field and audit caption is added to it
		/// before it goes to the window.
		/// </summary>
		private XForm oXForm;
        /// <summary>
        /// Created in OnInit from DbName and then handed to the converter, permission checker,
        /// tabs, window, settings, lookup, dependency, custom-field loader, button builders and
        /// grid, so they all share one context.
        /// </summary>
        private StreamContext Trans;

        private string _ATVT_CODE = "";

        /// <summary>
        /// The initial instance is replaced in OnInit by the panels built from ZZdbTabs, and the
        /// ZZPanels property can also replace it. Values are read and written by a (panel id, name)
        /// pair.
        /// </summary>
        private WebPanels objWebPanels = new WebPanels();
        private XEventArgs objXEventArgs = new XEventArgs();	
        /// <summary>
        /// Decides in OnInit whether the security and audit captions are added to the form.
        /// </summary>
        private ZZDocsPermission _DocsPermission = new ZZDocsPermission();

        /// <summary>
        /// Key passed to captions, tabs, dependencies, custom fields, permissions, toolbars and the
        /// grid; OnInit sets it again to the same value.
        /// </summary>
        private string UID_CODE = "UID02148A";

        private string _DbName = "";
        /// <summary>
        /// Bound to the HttpContext in OnInit; setValue treats an empty "IsPostBack" entry as a
        /// first request, and Render writes the view status and stage back into it.
        /// </summary>
        private XStatus _STATUS_DATA = new XStatus();
        private string _DATA_STATUS_CODE = "NONE";
        private string _LOGON_LANG = "";

        /// <summary>
        /// Its Text is the search value and is set through ZZLookup; Render filters the grid only
        /// when this and the option text are both non-empty.
        /// </summary>
        private WebLookup _WebLookup = new WebLookup();
        /// <summary>
        /// Its Text names the column (or ';'-separated columns) to search and is set through
        /// ZZWebOption; OnInit fills its choices.
        /// </summary>
        private WebOption _WebOption = new WebOption();

        /// <summary>
        /// Key into XLiveManagement; OnInit uses it to read the logon ID and, when needed, the
        /// language.
        /// </summary>
        private string _ZZLiveBlock = "";
		private string _ZZEventOpts = "";

        /// <summary>
        /// This and the stage below are loaded from the status store in OnInit and stored back into
        /// it in Render, so each request carries them to the next.
        /// </summary>
        private string _ZZVIEW_STATUS_CODE = "";
		private string _ZZVIEW_STAGEU_CODE = "";
		private string _ZZEventStatus = "";
		private string _ZZEventStage = "";
		private string _ZZEventArgs = "";
		private string _ZZLOGON_ID = "";

        /// <summary>
        /// Gets the live block and Trans in OnInit before setValue or getValue use it.
        /// </summary>
        private XConvert _Convert = new XConvert();
		private ZZCaptions _Captions = new ZZCaptions();

		/// <summary>
		/// Single record shared by setValue, getValue and Render; Render reads its DATA_STATUS_CODE
		/// and PK_DATA.
		/// </summary>
		private UID02148AE _UID02148AEntity = new UID02148AE();

        private Window oWindow = new Window();

        /// <summary>
        /// Replaced in Render by the buttons the basic toolbar produces.
        /// </summary>
        private WebBTNS objWebBTNS = new WebBTNS(); 

        private WebCellsPanel _WebCellsPanel = new WebCellsPanel();
        /// <summary>
        /// Approval-code input; the browser on the next line is attached to it in OnInit for
        /// picking a value.
        /// </summary>
        private WebTextBox objZNUSRAPM_APPV_CODE = new WebTextBox();
        private WebBrowser objZNUSRAPM_APPV_CODEBrw = new WebBrowser();
        private WebTextBox objVARIABLE_APPV_NAME01 = new WebTextBox();
        private WebTextBox objVARIABLE_APPV_NAME02 = new WebTextBox();
        /// <summary>
        /// Logon-ID input, with its own browser on the next line.
        /// </summary>
        private WebTextBox objZNUSRAPM_LOGON_ID = new WebTextBox();
        private WebBrowser objZNUSRAPM_LOGON_IDBrw = new WebBrowser();
        private WebTextBox objVARIABLE_USER_NAME01 = new WebTextBox();
        private WebTextBox objVARIABLE_USER_NAME02 = new WebTextBox();
        private WebCheckBox objZNUSRAPM_ACTIVE_BIT = new WebCheckBox();
        /// <summary>
        /// The captions from here to USTAGE_CODE (below) are added to the form only when the
        /// permission check in OnInit passes, yet getValue and Render still set their text.
        /// </summary>
        private WebCaption objZNUSRAPM_USECURITY_CODE1 = new WebCaption();
        private WebCaption objZNUSRAPM_USECURITY_CODE2 = new WebCaption();
        private WebCaption objZNUSRAPM_USECURITY_CODE3 = new WebCaption();
        private WebCaption objZNUSRAPM_USECURITY_CODE4 = new WebCaption();
        private WebCaption objZNUSRAPM_USECURITY_CODE5 = new WebCaption();
        private WebCaption objZNUSRAPM_USECURITY_CODE6 = new WebCaption();
        private WebCaption objZNUSRAPM_UZADD_DATE = new WebCaption();
        private WebCaption objZNUSRAPM_UZADD_USER = new WebCaption();
        private WebCaption objZNUSRAPM_UZCHG_DATE = new WebCaption();
        private WebCaption objZNUSRAPM_UZCHG_USER = new WebCaption();
        private WebCaption objZNUSRAPM_USECURITY_RIGHT = new WebCaption();
        private WebCaption objZNUSRAPM_USTAGE_CODE = new WebCaption();
        /// <summary>
        /// Hidden field, added to the form whatever the permission result.
        /// </summary>
        private WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
        /// <summary>
        /// Shows UID_CODE; it is added through AuthObject outside the permission block.
        /// </summary>
        private WebCaption objZNUSRAPM_XUID_CODE = new WebCaption();

        /// <summary>
        /// Collects each custom-field control made in OnInit, in the order ZZCDF.ZZCDFS yields
        /// them.
        /// </summary>
        private List<AComponent> _ZZCDFElect = new List<AComponent>();

        /// <summary>
        /// Passed to the window just before it renders.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();

		/// <summary>
		/// Copies the controls into the entity. APPV_CODE and LOGON_ID take the typed text, except
		/// on a first request where ZZGeneral.XRequest returns a non-empty "lnk_" value, which
		/// wins. For example, on a first request with XRequest("lnk_ZNUSRAPM_APPV_CODE") = "A1",
		/// APPV_CODE becomes "A1" whatever the textbox holds; if it returns "", the textbox text
		/// stays.
		/// </summary>
		public void setValue(){
            _UID02148AEntity.APPV_CODE = _Convert.ToString(objZNUSRAPM_APPV_CODE.Text);


            if (_STATUS_DATA["IsPostBack"] == "")
            {
                if (ZZGeneral.XRequest("lnk_ZNUSRAPM_APPV_CODE") != "")
                {
                    _UID02148AEntity.APPV_CODE = ZZGeneral.XRequest("lnk_ZNUSRAPM_APPV_CODE");
                }
            }

            _UID02148AEntity.APPV_NAME01 = _Convert.ToString(objVARIABLE_APPV_NAME01.Text);
            _UID02148AEntity.APPV_NAME02 = _Convert.ToString(objVARIABLE_APPV_NAME02.Text);

            _UID02148AEntity.LOGON_ID = _Convert.ToString(objZNUSRAPM_LOGON_ID.Text);

            if (_STATUS_DATA["IsPostBack"] == "")
            {
                if (ZZGeneral.XRequest("lnk_ZNUSRAPM_LOGON_ID") != "")
                {
                    _UID02148AEntity.LOGON_ID = ZZGeneral.XRequest("lnk_ZNUSRAPM_LOGON_ID");
                }
            }

            _UID02148AEntity.USER_NAME01 = _Convert.ToString(objVARIABLE_USER_NAME01.Text);
            _UID02148AEntity.USER_NAME02 = _Convert.ToString(objVARIABLE_USER_NAME02.Text);
            // The checkbox Text is parsed by _Convert.ToBoolean; getValue writes it back with
            // _Convert.ToString, so the round trip depends on the converter reading its own
            // output.
            _UID02148AEntity.ACTIVE_BIT = _Convert.ToBoolean(objZNUSRAPM_ACTIVE_BIT.Text);
        }

        /// <summary>
        /// Pushes the entity into the screen: the two key values go into panel slots, and every
        /// field and caption gets its entity value. Security and audit captions are assigned
        /// directly, without _Convert.
        /// </summary>
        public void getValue()
        {
             // The keys are stored under panel "UID02148A" with names XAPPV_CODE and XLOGON_ID,
             // apart from the textbox values.
             objWebPanels["UID02148A", "XAPPV_CODE"] = _Convert.ToString(_UID02148AEntity.APPV_CODE);
             objWebPanels["UID02148A", "XLOGON_ID"] = _Convert.ToString(_UID02148AEntity.LOGON_ID);

             objZNUSRAPM_APPV_CODE.Text = _Convert.ToString(_UID02148AEntity.APPV_CODE);
             objVARIABLE_APPV_NAME01.Text = _Convert.ToString(_UID02148AEntity.APPV_NAME01);
             objVARIABLE_APPV_NAME02.Text = _Convert.ToString(_UID02148AEntity.APPV_NAME02);
             objZNUSRAPM_LOGON_ID.Text = _Convert.ToString(_UID02148AEntity.LOGON_ID);
             objVARIABLE_USER_NAME01.Text = _Convert.ToString(_UID02148AEntity.USER_NAME01);
             objVARIABLE_USER_NAME02.Text = _Convert.ToString(_UID02148AEntity.USER_NAME02);
             objZNUSRAPM_ACTIVE_BIT.Text = _Convert.ToString(_UID02148AEntity.ACTIVE_BIT);
             objZNUSRAPM_USECURITY_CODE1.Text = _UID02148AEntity.USECURITY_CODE1;
             objZNUSRAPM_USECURITY_CODE2.Text = _UID02148AEntity.USECURITY_CODE2;
             objZNUSRAPM_USECURITY_CODE3.Text = _UID02148AEntity.USECURITY_CODE3;
             objZNUSRAPM_USECURITY_CODE4.Text = _UID02148AEntity.USECURITY_CODE4;
             objZNUSRAPM_USECURITY_CODE5.Text = _UID02148AEntity.USECURITY_CODE5;
             objZNUSRAPM_USECURITY_CODE6.Text = _UID02148AEntity.USECURITY_CODE6;
             objZNUSRAPM_USECURITY_RIGHT.Text = _UID02148AEntity.USECURITY_RIGHT.ToString();

             objZNUSRAPM_UZADD_DATE.Text = _UID02148AEntity.UZADD_DATE;
             objZNUSRAPM_UZADD_USER.Text = _UID02148AEntity.UZADD_USER;
             objZNUSRAPM_UZCHG_DATE.Text = _UID02148AEntity.UZCHG_DATE;
             objZNUSRAPM_UZCHG_USER.Text = _UID02148AEntity.UZCHG_USER;
           
 	    }

        /// <summary>
        /// Order matters here. The status store is bound before the event and view values are read
        /// from it, Trans exists before anything that takes it, captions are loaded before the
        /// first Caption call, every control is added before dependencies are attached and the form
        /// goes to the window, and the window's own OnInit comes last.
        /// </summary>
        public void OnInit(HttpContext objHttpContext) 
        {

            this.UID_CODE = "UID02148A";

            this.DbName = ZZGeneral.DbName();

            _STATUS_DATA.OnInit(objHttpContext);
            // Records this screen's UID and query codes in the status store; the grid later uses
            // the same query code.
            _STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
            _STATUS_DATA["ZZUSQL_CODE"] = "QID02148A";

            this.ZZEventOpts = _STATUS_DATA["ZZEventOpts"];
            this.ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
            this.LOGON_LANG = _STATUS_DATA["LOGON_LANG"];

            this.ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
            this.ZZEventStage = _STATUS_DATA["ZZEventStage"];
            this.ZZEventArgs = _STATUS_DATA["ZZEventArgs"];

            this.ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
            this.ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];

            Trans = new StreamContext(DbName);
            ZZTrace.Debug(
                ZFILE_NAME,
                "...123456...---" + ZZLiveBlock
                );

            XLiveManagement ZZLiveMgr = XLiveManagement.getInstance();
            ZZLiveMgr.DbName = DbName;

			// The logon ID always comes from the live block; the language comes from there only
			// when the status store gave an empty one.
			this.ZZLOGON_ID = ZZLiveMgr[ZZLiveBlock].getValue("LOGON_ID");
            if (LOGON_LANG == "") this.LOGON_LANG = ZZLiveMgr[ZZLiveBlock].getValue("LOGON_LANG");

            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans = Trans;
			
			_Captions = new ZZCaptions();
			_Captions.DbName = DbName;

            _DocsPermission.Trans = Trans;

            // The tab builder creates the panels for this UID, and those panels replace
            // objWebPanels before being added to the window.
            dbTab ZZdbTabs = new dbTab();
            ZZdbTabs.UID_CODE = UID_CODE;
            ZZdbTabs.Trans = Trans;

            ZZdbTabs.Create();
            objWebPanels = ZZdbTabs.Panels;

            oWindow.AddPanels(objWebPanels);

            oWindow.Trans = Trans;
            oWindow.ZZLiveBlock = ZZLiveBlock;
            oWindow.LOGON_LANG = LOGON_LANG;

            // Settings share Trans and are used here only for the lookup-any-column flag.
            ZZSetting ZZSetting = new ZZSetting();
            ZZSetting.Trans = Trans;

			_Captions.LoadCaption();

            // The option list starts in VIEW status. The call below passes "YES" as its second
            // argument, and when the flag is true, an any-column choice is added first and the
            // status and stage become HIDDEN.
            _WebOption.Name = "Txt_Quick_Field";
			_WebOption.STATUS_CODE = "VIEW";
            _WebOption.VIEW_STATUS_CODE = "VIEW";
            bool ZZLOOKUP_ANY_COLUMN = ZZSetting.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES");

            if (ZZLOOKUP_ANY_COLUMN)
            {
                _WebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE, "lbl_ZZLOOKUP_ANY_COLUMN"));
                _WebOption.STATUS_CODE = "HIDDEN";
                _WebOption.VIEW_STAGEU_CODE = "HIDDEN";
            }
            
            // These two column keys match the ones Render puts into its any-column list.
            _WebOption.Add("ZNUSRAPM.APPV_CODE", _Captions.Caption(UID_CODE, "lbl_APPV_CODE"));

            _WebOption.Add("ZNUSRAPM.LOGON_ID", _Captions.Caption(UID_CODE, "lbl_LOGON_ID"));

            // The lookup uses query QDD02148A with the option list above and is registered with
            // the window.
            _WebLookup.UGET_CODE = "QDD02148A";
            _WebLookup.Trans = Trans;
            _WebLookup.DbName = DbName;
            _WebLookup.XWebOption = _WebOption;
            oWindow.AddLookUp(_WebLookup);

			// Dependencies and custom fields are configured here but processed later: custom
			// fields after the fixed controls, dependencies after every control is on the form.
			XDepend ZZDependency = new XDepend();
            ZZDependency.UID_CODE = UID_CODE;
            ZZDependency.Trans = Trans;

            ZZCDF ZZCDF = new ZZCDF();
            ZZCDF.UID_CODE = UID_CODE;
            ZZCDF.Trans = Trans;

			oXForm = new XForm();
            oXForm.UID_CODE = UID_CODE;
            oXForm.DbName = DbName;

            // Approval code: 8 characters and compulsory. Index values for the fixed inputs step
            // by 1000, from 102000 to 108000; the hidden box later uses 102002, right after this
            // field's 102000.
            objZNUSRAPM_APPV_CODE.Name = "Txt_ZNUSRAPM_APPV_CODE"; 
            objZNUSRAPM_APPV_CODE.OnBlurEvents = "";
            objZNUSRAPM_APPV_CODE.Length = 8; 
            objZNUSRAPM_APPV_CODE.Height = 0;
            objZNUSRAPM_APPV_CODE.Decimal_Point = 0; 
            objZNUSRAPM_APPV_CODE.STATUS_CODE = ""; 
            objZNUSRAPM_APPV_CODE.Compulsory = true; 
            objZNUSRAPM_APPV_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_APPV_CODE"); 
            objZNUSRAPM_APPV_CODE.COLSPAN = 1;
            objZNUSRAPM_APPV_CODE.ROWSPAN = 1; 
            objZNUSRAPM_APPV_CODE.Index = 102000;
            objZNUSRAPM_APPV_CODE.NEW_LINE = true; 
            objZNUSRAPM_APPV_CODE.NEW_CELL = true;
            objZNUSRAPM_APPV_CODE.LINE_REVEAL = false; 
            oXForm.AddObject(objZNUSRAPM_APPV_CODE);
            // The browser picks from BXD20168A using column ZNAPVCDM.APPV_CODE; the blur script
            // calls client-side RefreshData with the textbox name.
            objZNUSRAPM_APPV_CODE.Browser = objZNUSRAPM_APPV_CODEBrw;
            this.objZNUSRAPM_APPV_CODEBrw.UGET_CODE = "BXD20168A";
            this.objZNUSRAPM_APPV_CODEBrw.Data_Viewer = ""; 
            this.objZNUSRAPM_APPV_CODEBrw.ACTIVE_FIELD = "ZNAPVCDM.APPV_CODE";
            this.objZNUSRAPM_APPV_CODE.OnBlurEvents = "RefreshData('BXD20168A','XREF','Txt_ZNUSRAPM_APPV_CODE');"; 
            this.objZNUSRAPM_APPV_CODE.OnBlurEvents = "RefreshData('BXD20168A','VIEW','Txt_ZNUSRAPM_APPV_CODE');"; 
            objZNUSRAPM_APPV_CODE.UGET_CODE = "BXD20168A";
            objVARIABLE_APPV_NAME01.Name = "Txt_VARIABLE_APPV_NAME01"; 
            objVARIABLE_APPV_NAME01.OnBlurEvents = "";
            objVARIABLE_APPV_NAME01.Length = 40; 
            objVARIABLE_APPV_NAME01.Height = 0;
            objVARIABLE_APPV_NAME01.Decimal_Point = 0; 
            objVARIABLE_APPV_NAME01.STATUS_CODE = ""; 
            objVARIABLE_APPV_NAME01.Compulsory = false; 
            objVARIABLE_APPV_NAME01.Caption = _Captions.Caption(UID_CODE, "lbl_APPV_NAME01"); 
            objVARIABLE_APPV_NAME01.COLSPAN = 1;
            objVARIABLE_APPV_NAME01.ROWSPAN = 1; 
            objVARIABLE_APPV_NAME01.Index = 103000;
            objVARIABLE_APPV_NAME01.NEW_LINE = true; 
            objVARIABLE_APPV_NAME01.NEW_CELL = true;
            objVARIABLE_APPV_NAME01.LINE_REVEAL = false; 
            oXForm.AddObject(objVARIABLE_APPV_NAME01);

            objVARIABLE_APPV_NAME02.Name = "Txt_VARIABLE_APPV_NAME02"; 
            objVARIABLE_APPV_NAME02.OnBlurEvents = "";
            objVARIABLE_APPV_NAME02.Length = 40; 
            objVARIABLE_APPV_NAME02.Height = 0;
            objVARIABLE_APPV_NAME02.Decimal_Point = 0; 
            objVARIABLE_APPV_NAME02.STATUS_CODE = ""; 
            objVARIABLE_APPV_NAME02.Compulsory = false; 
            objVARIABLE_APPV_NAME02.Caption = _Captions.Caption(UID_CODE, "lbl_APPV_NAME02"); 
            objVARIABLE_APPV_NAME02.COLSPAN = 1;
            objVARIABLE_APPV_NAME02.ROWSPAN = 1; 
            objVARIABLE_APPV_NAME02.Index = 104000;
            objVARIABLE_APPV_NAME02.NEW_LINE = true; 
            objVARIABLE_APPV_NAME02.NEW_CELL = true;
            objVARIABLE_APPV_NAME02.LINE_REVEAL = false; 
            oXForm.AddObject(objVARIABLE_APPV_NAME02);

            objZNUSRAPM_LOGON_ID.Name = "Txt_ZNUSRAPM_LOGON_ID"; 
            objZNUSRAPM_LOGON_ID.OnBlurEvents = "";
            objZNUSRAPM_LOGON_ID.Length = 8; 
            objZNUSRAPM_LOGON_ID.Height = 0;
            objZNUSRAPM_LOGON_ID.Decimal_Point = 0; 
            // Unlike the approval code's empty STATUS_CODE, the logon ID carries "ADDNEW".
            objZNUSRAPM_LOGON_ID.STATUS_CODE = "ADDNEW"; 
            objZNUSRAPM_LOGON_ID.Compulsory = true; 
            objZNUSRAPM_LOGON_ID.Caption = _Captions.Caption(UID_CODE, "lbl_LOGON_ID"); 
            objZNUSRAPM_LOGON_ID.COLSPAN = 1;
            objZNUSRAPM_LOGON_ID.ROWSPAN = 1; 
            objZNUSRAPM_LOGON_ID.Index = 105000;
            objZNUSRAPM_LOGON_ID.NEW_LINE = true; 
            objZNUSRAPM_LOGON_ID.NEW_CELL = true;
            objZNUSRAPM_LOGON_ID.LINE_REVEAL = false; 
            oXForm.AddObject(objZNUSRAPM_LOGON_ID);
            // This browser uses UGET_CODE "LOGON_ID" on column ZNUSERTM.LOGON_ID, while its blur
            // script refreshes through BXD20167A.
            objZNUSRAPM_LOGON_ID.Browser = objZNUSRAPM_LOGON_IDBrw;
            this.objZNUSRAPM_LOGON_IDBrw.UGET_CODE = "LOGON_ID";
            this.objZNUSRAPM_LOGON_IDBrw.Data_Viewer = ""; 
            this.objZNUSRAPM_LOGON_IDBrw.ACTIVE_FIELD = "ZNUSERTM.LOGON_ID";
            this.objZNUSRAPM_LOGON_ID.OnBlurEvents = "RefreshData('LOGON_ID','XREF','Txt_ZNUSRAPM_LOGON_ID');"; 
            this.objZNUSRAPM_LOGON_ID.OnBlurEvents = "RefreshData('BXD20167A','VIEW','Txt_ZNUSRAPM_LOGON_ID');"; 
            objZNUSRAPM_LOGON_ID.UGET_CODE = "LOGON_ID";
            objVARIABLE_USER_NAME01.Name = "Txt_VARIABLE_USER_NAME01"; 
            objVARIABLE_USER_NAME01.OnBlurEvents = "";
            objVARIABLE_USER_NAME01.Length = 40; 
            objVARIABLE_USER_NAME01.Height = 0;
            objVARIABLE_USER_NAME01.Decimal_Point = 0; 
            objVARIABLE_USER_NAME01.STATUS_CODE = ""; 
            objVARIABLE_USER_NAME01.Compulsory = false; 
            objVARIABLE_USER_NAME01.Caption = _Captions.Caption(UID_CODE, "lbl_USER_NAME01"); 
            objVARIABLE_USER_NAME01.COLSPAN = 1;
            objVARIABLE_USER_NAME01.ROWSPAN = 1; 
            objVARIABLE_USER_NAME01.Index = 106000;
            objVARIABLE_USER_NAME01.NEW_LINE = true; 
            objVARIABLE_USER_NAME01.NEW_CELL = true;
            objVARIABLE_USER_NAME01.LINE_REVEAL = false; 
            oXForm.AddObject(objVARIABLE_USER_NAME01);

            objVARIABLE_USER_NAME02.Name = "Txt_VARIABLE_USER_NAME02"; 
            objVARIABLE_USER_NAME02.OnBlurEvents = "";
            objVARIABLE_USER_NAME02.Length = 40; 
            objVARIABLE_USER_NAME02.Height = 0;
            objVARIABLE_USER_NAME02.Decimal_Point = 0; 
            objVARIABLE_USER_NAME02.STATUS_CODE = ""; 
            objVARIABLE_USER_NAME02.Compulsory = false; 
            objVARIABLE_USER_NAME02.Caption = _Captions.Caption(UID_CODE, "lbl_USER_NAME02"); 
            objVARIABLE_USER_NAME02.COLSPAN = 1;
            objVARIABLE_USER_NAME02.ROWSPAN = 1; 
            objVARIABLE_USER_NAME02.Index = 107000;
            objVARIABLE_USER_NAME02.NEW_LINE = true; 
            objVARIABLE_USER_NAME02.NEW_CELL = true;
            objVARIABLE_USER_NAME02.LINE_REVEAL = false; 
            oXForm.AddObject(objVARIABLE_USER_NAME02);

            objZNUSRAPM_ACTIVE_BIT.Name = "Txt_ZNUSRAPM_ACTIVE_BIT"; 
            objZNUSRAPM_ACTIVE_BIT.OnBlurEvents = "";
            objZNUSRAPM_ACTIVE_BIT.Length = 0;
            objZNUSRAPM_ACTIVE_BIT.Height = 0;
            objZNUSRAPM_ACTIVE_BIT.Decimal_Point = 0; 
            // STATUS_CODE holds a comma-separated list, here two statuses.
            objZNUSRAPM_ACTIVE_BIT.STATUS_CODE = "ADDNEW,UPDATE"; 
            objZNUSRAPM_ACTIVE_BIT.Compulsory = false; 
            objZNUSRAPM_ACTIVE_BIT.Caption = _Captions.Caption(UID_CODE, "lbl_ACTIVE_BIT"); 
            objZNUSRAPM_ACTIVE_BIT.COLSPAN = 1;
            objZNUSRAPM_ACTIVE_BIT.ROWSPAN = 1; 
            objZNUSRAPM_ACTIVE_BIT.Index = 108000;
            objZNUSRAPM_ACTIVE_BIT.NEW_LINE = true; 
            objZNUSRAPM_ACTIVE_BIT.NEW_CELL = true;
            objZNUSRAPM_ACTIVE_BIT.LINE_REVEAL = false; 
            oXForm.AddObject(objZNUSRAPM_ACTIVE_BIT);

            // Builds one control for each custom field. CDF_TP_CODE "D" gives a date box, "L" a
            // checkbox, "N" a float box, and any other value, empty included, a textbox.
            ZZCDF.Process();
            AComponent objWebCDFItems;
            foreach (VContexts CDFItems in ZZCDF.ZZCDFS)
            {
                if (CDFItems.getValue("CDF_TP_CODE") == "D")
                {
                    objWebCDFItems = new WebDateBox();
                }
                else if (CDFItems.getValue("CDF_TP_CODE") == "L")
                {
                    objWebCDFItems = new WebCheckBox();
                }
                else if (CDFItems.getValue("CDF_TP_CODE") == "N")
                {
                    objWebCDFItems = new WebFloatBox();
                }
                else
                {
                    objWebCDFItems = new WebTextBox();
                }

                // The name is "Txt_CDF_" plus CDF_CODE; for example CDF_CODE "X1" gives
                // "Txt_CDF_X1". Length, decimals and status come straight from the definition.
                objWebCDFItems.Name = "Txt_CDF_" + CDFItems.getValue("CDF_CODE"); 
                objWebCDFItems.Length = CDFItems.getInteger("CDF_LENGTH");
                objWebCDFItems.Height = 1;
                objWebCDFItems.Decimal_Point = CDFItems.getInteger("DECIMAL_POINT");
                objWebCDFItems.STATUS_CODE = CDFItems.getValue("STATUS_CODE"); 
                // A field is compulsory exactly when its column is not nullable.
                objWebCDFItems.Compulsory = !CDFItems.getBoolean("COLUMN_NULLABLE");

                // A non-empty LABEL_ID is looked up as a caption for this UID; otherwise
                // CDF_NAME01 is shown as it is.
                if (CDFItems.getValue("LABEL_ID") != "")
                {
                    objWebCDFItems.Caption = _Captions.Caption(UID_CODE, CDFItems.getValue("LABEL_ID"));
                }
                else
                {
                    objWebCDFItems.Caption = CDFItems.getValue("CDF_NAME01");
                }

                objWebCDFItems.COLSPAN = 1;
                objWebCDFItems.ROWSPAN = 1; 
                // Unlike the fixed fields' hard-coded Index values, the position comes from the
                // definition's ORDINAL.
                objWebCDFItems.Index = CDFItems.getInteger("ORDINAL");
                objWebCDFItems.NEW_LINE = true; 
                objWebCDFItems.NEW_CELL = true;
                objWebCDFItems.LINE_REVEAL = false; 

                // Each control goes both into _ZZCDFElect and onto the form.
                _ZZCDFElect.Add(objWebCDFItems);
                oXForm.AddObject(objWebCDFItems);
            }

            // Twelve captions (six security codes, right, stage, and add and change date and user)
            // are added only if the logon ID has the SECURITY_CODE right on this UID. NEW_LINE is
            // set true on the first of each pair and left unset on the second, except USTAGE_CODE,
            // which is set false.
            if (_DocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "SECURITY_CODE"))
            {
                objZNUSRAPM_USECURITY_CODE1.NEW_LINE = true;
                objZNUSRAPM_USECURITY_CODE1.Name = "Txt_ZNUSRAPM_USECURITY_CODE1";
                objZNUSRAPM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE1");
                oXForm.AuthObject(objZNUSRAPM_USECURITY_CODE1);

                objZNUSRAPM_USECURITY_CODE2.Name = "Txt_ZNUSRAPM_USECURITY_CODE2";
                objZNUSRAPM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE2");
                oXForm.AuthObject(objZNUSRAPM_USECURITY_CODE2);

                objZNUSRAPM_USECURITY_CODE3.NEW_LINE = true;
                objZNUSRAPM_USECURITY_CODE3.Name = "Txt_ZNUSRAPM_USECURITY_CODE3";
                objZNUSRAPM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE3");
                oXForm.AuthObject(objZNUSRAPM_USECURITY_CODE3);

                objZNUSRAPM_USECURITY_CODE4.Name = "Txt_ZNUSRAPM_USECURITY_CODE4";
                objZNUSRAPM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE4");
                oXForm.AuthObject(objZNUSRAPM_USECURITY_CODE4);

                objZNUSRAPM_USECURITY_CODE5.NEW_LINE = true;
                objZNUSRAPM_USECURITY_CODE5.Name = "Txt_ZNUSRAPM_USECURITY_CODE5";
                objZNUSRAPM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE5");
                oXForm.AuthObject(objZNUSRAPM_USECURITY_CODE5);

                objZNUSRAPM_USECURITY_CODE6.Name = "Txt_ZNUSRAPM_USECURITY_CODE6";
                objZNUSRAPM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE6");
                oXForm.AuthObject(objZNUSRAPM_USECURITY_CODE6);


                objZNUSRAPM_USECURITY_RIGHT.NEW_LINE = true;
                objZNUSRAPM_USECURITY_RIGHT.Name = "Txt_ZNUSRAPM_USECURITY_RIGHT";
                objZNUSRAPM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_RIGHT");
                oXForm.AuthObject(objZNUSRAPM_USECURITY_RIGHT);

                objZNUSRAPM_USTAGE_CODE.NEW_LINE = false;
                objZNUSRAPM_USTAGE_CODE.Name = "Txt_ZNUSRAPM_USTAGE_CODE";
                objZNUSRAPM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_USTAGE_CODE");
                oXForm.AuthObject(objZNUSRAPM_USTAGE_CODE);

                objZNUSRAPM_UZADD_DATE.NEW_LINE = true;
                objZNUSRAPM_UZADD_DATE.Name = "Txt_ZNUSRAPM_UZADD_DATE";
                objZNUSRAPM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_DATE");
                oXForm.AuthObject(objZNUSRAPM_UZADD_DATE);

                objZNUSRAPM_UZADD_USER.Name = "Txt_ZNUSRAPM_UZADD_USER";
                objZNUSRAPM_UZADD_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_USER");
                oXForm.AuthObject(objZNUSRAPM_UZADD_USER);

                objZNUSRAPM_UZCHG_DATE.NEW_LINE = true;
                objZNUSRAPM_UZCHG_DATE.Name = "Txt_ZNUSRAPM_UZCHG_DATE";
                objZNUSRAPM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_DATE");
                oXForm.AuthObject(objZNUSRAPM_UZCHG_DATE);

                objZNUSRAPM_UZCHG_USER.Name = "Txt_ZNUSRAPM_UZCHG_USER";
                objZNUSRAPM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_USER");
                oXForm.AuthObject(objZNUSRAPM_UZCHG_USER);
            }

            // Added through AddObject with HIDDEN status, so it is on the form regardless of
            // permission.
            objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
            objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UXDIR_CODE");
            objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
            objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
            objDATA_VFS_UXDIR_CODE.Index = 102002;
            objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
            oXForm.AddObject(objDATA_VFS_UXDIR_CODE);

            // Its text is fixed here to UID_CODE and is not changed by getValue.
            objZNUSRAPM_XUID_CODE.NEW_LINE = true;
            objZNUSRAPM_XUID_CODE.Name = "Txt_ZNUSRAPM_XUID_CODE";
            objZNUSRAPM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
            objZNUSRAPM_XUID_CODE.Text = UID_CODE;
            oXForm.AuthObject(objZNUSRAPM_XUID_CODE);

            _Captions.Caption(UID_CODE, "lbl_XUID_CODE");

            // Processed only now, so it can refer to all controls, the custom ones included.
            ZZDependency.Process();
            oXForm.AddXDepend(ZZDependency.Depends);
            oWindow.AddWebForm(oXForm);
            
            // The grid runs query QID02148A, 15 rows per page, in VIEW status; WxfLook_Up is set
            // after the panel's own OnInit.
            _WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
			_WebCellsPanel.Name = "Wxf";
            _WebCellsPanel.UID_CODE = UID_CODE;
            _WebCellsPanel.USQL_CODE = "QID02148A";
            _WebCellsPanel.STATUS_CODE = "VIEW";
            _WebCellsPanel.IsRender = true;
            _WebCellsPanel.DbName = DbName;
            _WebCellsPanel.PageSize = 15;
            _WebCellsPanel.OnInit(objHttpContext);
            _WebCellsPanel.WxfLook_Up = true;

            // The check reads USQL_CODE after the panel's OnInit has run.
            if (_WebCellsPanel.USQL_CODE != "")
            {
                oWindow.AddWxfPanel(_WebCellsPanel);
            }

            // DbName is set again before the window's OnInit, which runs after all its panels,
            // lookup, form and grid are added.
            oWindow.DbName = DbName;
            oWindow.OnInit(objHttpContext);

		}

		/// <summary>
		/// Needs OnInit to have run, because it uses Trans, the window, the grid and the panels
		/// built there. The toolbar and button sets are built from the entity's DATA_STATUS_CODE as
		/// it stands now, so the entity should be set beforehand.
		/// </summary>
		public void Render(HtmlTextWriter objTextWriter) 
        {
            // The grid's VIEW_STATUS and the current stage go into panel slots for this UID.
            objWebPanels.setValue("UID02148A", "view_status", _WebCellsPanel.VIEW_STATUS);
            objWebPanels["UID02148A", "stage"] = ZZVIEW_STAGEU_CODE;

            // The basic toolbar takes buttons from the "BASIC;" set for this UID and data status,
            // and its result replaces objWebBTNS.
            dbToolbar ZZToolBar = new dbToolbar();
            ZZToolBar.BTNS_CODE = "BASIC;";
            ZZToolBar.UID_CODE = UID_CODE;
            ZZToolBar.Trans = Trans;
            ZZToolBar.DATA_STATUS_CODE = _UID02148AEntity.DATA_STATUS_CODE;
            ZZToolBar.Process();
            objWebBTNS = ZZToolBar.XWebBTNS;


            // The function and print button sets are processed with the same data status, using
            // ';'-separated BTNS_CODE lists; only the print set is also given the view stage.
            ZZBTNS ZZBTNSF = new ZZBTNS();
            
            ZZBTNSF.BTNS_CODE = "UID02148A_FUNS;Basic_VFS";
        
            ZZBTNSF.UID_CODE = UID_CODE;
            ZZBTNSF.BTN_CLASS_CODE = "FUNS";
            ZZBTNSF.Trans = Trans;
            ZZBTNSF.DATA_STATUS_CODE = _UID02148AEntity.DATA_STATUS_CODE;
            ZZBTNSF.Process();
            if (ZZBTNSF.BTNS != null)
            {
            }

            ZZBTNS ZZBTNSP = new ZZBTNS();
            ZZBTNSP.BTNS_CODE = "ADVANCE;UID02148A";
            
            ZZBTNSP.UID_CODE = UID_CODE;
            ZZBTNSP.BTN_CLASS_CODE = "PRINT";

            ZZBTNSP.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            ZZBTNSP.Trans = Trans;
            ZZBTNSP.DATA_STATUS_CODE = _UID02148AEntity.DATA_STATUS_CODE;
            ZZBTNSP.Process();
            if (ZZBTNSP.BTNS != null)
            {
            }

            oWindow.AddToolBar(objWebBTNS);

            // The stage caption shows the current stage, overriding any value getValue set.
            objZNUSRAPM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;

            // Stored back so that the next request's OnInit reads the same view status and stage.
            _STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
            _STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;

            oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;

            _WebCellsPanel.Trans = Trans;
            _WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            _WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.ZZEventArgs = ZZEventArgs;
            // Points the grid at the current record's primary key data.
            _WebCellsPanel.Pointer_Value = _UID02148AEntity.PK_DATA;


            if (_WebCellsPanel.USQL_CODE != "")
            {
                
                // Limits grid rows to the APPV_CODE held in panel "UID02147A", slot XAPPV_CODE.
                _WebCellsPanel.AddSimpleWhereClause("ZNUSRAPM", "APPV_CODE", objWebPanels["UID02147A", "XAPPV_CODE"]);

                // Search filtering applies only when both the option and the lookup text are
                // non-empty. An option containing ';' is searched as an any-column list. The bare
                // "ZZLOOKUP_ANY_COLUMN" uses the built list
                // ";ZNUSRAPM.APPV_CODE;ZNUSRAPM.LOGON_ID". Anything else is one column: option
                // "ZNUSRAPM.LOGON_ID" with lookup "ab" gives AddXWhereClause("",
                // "ZNUSRAPM.LOGON_ID", "ab").
                if (_WebOption.Text != "" && _WebLookup.Text != "")
                {
                    string options = "";
                    options += ";ZNUSRAPM.APPV_CODE";
                    options += ";ZNUSRAPM.LOGON_ID";
                    #region QDD_LOOKUP
                    ZZTrace.Error(
                        ZFILE_NAME,
                        "lookup_xxxxxx" + _WebOption.Text
                        );

                    if (_WebOption.Text.IndexOf(";") >= 0)
                    {
                        _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
                    }
                    else if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
                    {
                        _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", options, _WebLookup.Text);
                    }
                    else
                    {
                        _WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
                    }
                    #endregion
                }
            }

            // Runs after every where clause is added, so the filters apply to this render.
            _WebCellsPanel.Process();
            
            // The window gets the status store, UID, an empty template, Trans and the exception
            // list before drawing everything into the writer.
            oWindow.WindowsStatus = _STATUS_DATA;
            oWindow.UID_CODE = "UID02148A";
            oWindow.Template = "";
			oWindow.Trans = Trans;
            oWindow.Exceptions = Exceptions;
            oWindow.Render(objTextWriter);


        }

        /// <summary>
        /// Replacing the entity changes the object that setValue, getValue and Render work on.
        /// </summary>
        public UID02148AE Entity 
        {
            set { this._UID02148AEntity = value; }
            get { return _UID02148AEntity; }
        }


        /// <summary>
        /// Forwards to the lookup control's Text, which Render uses as the search value.
        /// </summary>
        public string ZZLookup
        {
            set { this._WebLookup.Text = value; }
            get { return _WebLookup.Text; }
        }

        /// <summary>
        /// Forwards to the option control's Text, which Render uses to pick the search columns.
        /// </summary>
        public string ZZWebOption
        {
            set { this._WebOption.Text = value; }
            get { return _WebOption.Text; }
        }

        /// <summary>
        /// A value set before OnInit is overwritten there by the panels from ZZdbTabs.
        /// </summary>
        public WebPanels ZZPanels
        {
            set { this.objWebPanels = value; }
            get { return objWebPanels; }
        }

        /// <summary>
        /// OnInit overwrites this from ZZGeneral.DbName() before creating Trans.
        /// </summary>
        public string DbName
        {
            set { this._DbName = value; }
            get { return _DbName; }
        }
        /// <summary>
        /// OnInit overwrites this with the status store's value.
        /// </summary>
        public string ZZLiveBlock
        {
            set { this._ZZLiveBlock = value; }
            get { return _ZZLiveBlock; }
        }
        /// <summary>
        /// Set in OnInit from the live block and used for the SECURITY_CODE permission check.
        /// </summary>
        public string ZZLOGON_ID
        {
            set { this._ZZLOGON_ID = value; }
            get { return _ZZLOGON_ID; }
        }
        public string ZZEventOpts
        {
            set { this._ZZEventOpts = value; }
            get { return _ZZEventOpts; }
        }
        
        /// <summary>
        /// Loaded in OnInit and written back to the status store, window and grid in Render.
        /// </summary>
        public string ZZVIEW_STATUS_CODE
        {
            set { this._ZZVIEW_STATUS_CODE = value; }
            get { return _ZZVIEW_STATUS_CODE; }
        }
        /// <summary>
        /// Also used by Render for the stage caption, the print buttons and a panel slot.
        /// </summary>
        public string ZZVIEW_STAGEU_CODE
        {
            set { this._ZZVIEW_STAGEU_CODE = value; }
            get { return _ZZVIEW_STAGEU_CODE; }
        }
        public string ZZEventStatus
        {
            set { this._ZZEventStatus = value; }
            get { return _ZZEventStatus; }
        }
        public string ZZEventStage
        {
            set { this._ZZEventStage = value; }
            get { return _ZZEventStage; }
        }
        /// <summary>
        /// Passed on to the grid in Render.
        /// </summary>
        public string ZZEventArgs
        {
            set { this._ZZEventArgs = value; }
            get { return _ZZEventArgs; }
        }

        /// <summary>
        /// OnInit sets this from the status store, or from the live block if that is empty, and
        /// passes it to the window.
        /// </summary>
        public string LOGON_LANG
        {
            set { this._LOGON_LANG = value; }
            get { return _LOGON_LANG; }
        }
        /// <summary>
        /// Only stored and returned here.
        /// </summary>
        public string ATVT_CODE
        {
            set { this._ATVT_CODE = value; }
            get { return _ATVT_CODE; }
        } 
        /// <summary>
        /// Stored separately from the entity's DATA_STATUS_CODE, which is the value Render passes
        /// to the toolbar and buttons.
        /// </summary>
        public string DATA_STATUS_CODE
        {
            set { this._DATA_STATUS_CODE = value; }
            get { return _DATA_STATUS_CODE; }
        }
    }
}
