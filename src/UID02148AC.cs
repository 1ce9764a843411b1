/*
 * Drives one data page for records keyed by APPV_CODE and LOGON_ID. UID02148AUI reads the request
 * through the UID02148AV view and passes the view's entity to the UID02148AM model for retrieve,
 * default, add, update, delete or user-defined actions. It then copies the model's returned entity
 * and exceptions back into the view. OnInit must run before Process, since it reads DbName from
 * the view; Process opens a writeable StreamContext on that DbName, shares it with the model, runs
 * base.Process, attempts a rollback on any exception and closes the context in its finally block.
 * OnDefault, OnAddNew, OnUpdate and OnDelete commit that shared context only when the model
 * reports no exceptions, and UID02148AE carries the mapped columns, status fields and a base64 key
 * string that the PICKUP retrieve path reads back.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.UI;
using Dot.StreamObject;


namespace Ixlelin.UserPanel
{
    public class UID02148AUI : BaseAction
    {
        private const string ZFILE_NAME = "UID02148AC";
        private const string IXLELIN_EDITION = "MIN";

        /// <summary>
        /// Shared by OnRetrieve and OnUserDef, so Data entries, Events, STATUS_CODE and Sender set
        /// by one call stay on this instance for later calls.
        /// </summary>
        XEventArgs _XEventArgs = new XEventArgs();
        UID02148AM _UID02148AM = new UID02148AM();
        WebLookup objWebLookup = new WebLookup();
        WebOption objWebOption = new WebOption();
        WebCellsPanel oWebWxfPanel = new WebCellsPanel();
        ZZCaptions _Captions = new ZZCaptions();
        UID02148AV _UID02148AV = new UID02148AV();

        public UID02148AUI()
        {
        }
        #region Data Event
        public override void OnRetrieve(string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;

            UID02148AE loUID02148AE = _UID02148AV.Entity;

            // LOOKUP picks the search column or columns from ZZWebOption and saves both the lookup
            // text and the column choice in the UID02148A panel store, so a later ACTIVETAB
            // retrieve can restore them.
            if (cDefined_Code == "LOOKUP")
            {
                if (_UID02148AV.ZZWebOption != "")
                {
                    if (_UID02148AV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
                    {
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02148AV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02148AV.ZZWebOption;
                        _UID02148AV.ZZPanels["UID02148A", "lookup"] = _UID02148AV.ZZLookup;
                        _UID02148AV.ZZPanels["UID02148A", "column"] = _UID02148AV.ZZWebOption;
                    }
                    else
                    {
                        // ZZLOOKUP_ANY_COLUMN widens the search to both key columns, so
                        // lookupColumn becomes ';ZNUSRAPM.APPV_CODE;ZNUSRAPM.LOGON_ID' with a
                        // leading separator. The panel keeps the marker value, not the expanded
                        // list.
                        string lookupColumn = "";
                        lookupColumn += ";ZNUSRAPM.APPV_CODE";
                        lookupColumn += ";ZNUSRAPM.LOGON_ID";
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02148AV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = lookupColumn;
                        _UID02148AV.ZZPanels["UID02148A", "lookup"] = _UID02148AV.ZZLookup;
                        _UID02148AV.ZZPanels["UID02148A", "column"] = "ZZLOOKUP_ANY_COLUMN";
                    }
                }
                else
                {
                    // With no option chosen the search defaults to APPV_CODE, but the panel stores
                    // the empty ZZWebOption. A later ACTIVETAB therefore restores an empty option,
                    // and the next LOOKUP takes this default branch again.
                    _XEventArgs.Data["LOOKUP_DATA"] = _UID02148AV.ZZLookup;
                    _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "APPV_CODE";
                    _UID02148AV.ZZPanels["UID02148A", "lookup"] = _UID02148AV.ZZLookup;
                    _UID02148AV.ZZPanels["UID02148A", "column"] = _UID02148AV.ZZWebOption;
                }
            }
            else if (cDefined_Code == "PICKUP")
            {
                // ZZEventOpts is parsed with '|' between pairs, '=' inside a pair and base64
                // decoding. This is the layout UID02148AE.PK_DATA builds, so a key string produced
                // there can be picked up here.
                Spliter loPKVALUES = new Spliter(_UID02148AV.ZZEventOpts);
                loPKVALUES.Separator = '|';
                loPKVALUES.Separatorb = '=';
                loPKVALUES.DecodeBase64 = true;
                loPKVALUES.Split();

                loUID02148AE.APPV_CODE = loPKVALUES["APPV_CODE"];
                loUID02148AE.LOGON_ID = loPKVALUES["LOGON_ID"];
            }
            else if (cDefined_Code == "ACTIVETAB")
            {
                // ACTIVETAB restores the lookup, column, stage and view status saved in the
                // UID02148A panel store, and takes APPV_CODE from the UID02147A panel entry
                // XAPPV_CODE.
                _UID02148AV.ZZLookup = _UID02148AV.ZZPanels["UID02148A", "lookup"];
                _UID02148AV.ZZWebOption = _UID02148AV.ZZPanels["UID02148A", "column"];
                _UID02148AV.ZZEventStage = _UID02148AV.ZZPanels["UID02148A", "stage"];
                oWebWxfPanel.VIEW_STATUS = _UID02148AV.ZZPanels.getVContexts("UID02148A", "view_status");

                loUID02148AE.APPV_CODE = _UID02148AV.ZZPanels["UID02147A", "XAPPV_CODE"];
            }

            // Runs for every cDefined_Code, so the APPV_CODE passed to Retrieves is always the
            // UID02147A panel value and replaces anything set in the branches above. LOGON_ID
            // keeps whatever the PICKUP branch or the view's entity supplied.
            loUID02148AE.APPV_CODE = _UID02148AV.ZZPanels["UID02147A", "XAPPV_CODE"];


            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 ");

            // Retrieves receives the shared event args, carrying UDEF_CODE and any LOOKUP_DATA or
            // LOOKUP_COLUMN_NAME set above, together with the keyed entity.
            UID02148AE loBizEngine = _UID02148AM.Retrieves(_XEventArgs, loUID02148AE);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + loBizEngine.DATA_STATUS_CODE);

            // Each exception's Name, Logistic and Refx are written to the debug trace before the
            // result is applied, on both success and failure.
            foreach (LogisticException ex in loBizEngine.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + ex.Name + " - " + ex.Logistic + " - " + ex.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + loBizEngine.Exceptions.Count);

            ZZTrace.Debug(ZFILE_NAME, loBizEngine.APPV_CODE);
            ZZTrace.Debug(ZFILE_NAME, loBizEngine.LOGON_ID);

            // -- 改成傳入cDefined_Code來判斷欲傳入的EVENT_STATUSL_CODE

            if (cDefined_Code == "LOOKUP")
            {
                // The returned entity and the view status and stage reach the view only when
                // DATA_STATUS_CODE is 'Verified'. Any other value, including the entity's default
                // 'Unproven', leaves the view's previous entity in place.
                if (loBizEngine.DATA_STATUS_CODE == "Verified")
                {
                    _UID02148AV.Entity = loBizEngine;
                    _UID02148AV.ZZVIEW_STATUS_CODE = _UID02148AV.ZZEventStatus;
                    _UID02148AV.ZZVIEW_STAGEU_CODE = _UID02148AV.ZZEventStage;
                }
            }
            else
            {
                if (loBizEngine.DATA_STATUS_CODE == "Verified")
                {
                    _UID02148AV.Entity = loBizEngine;
                    _UID02148AV.ZZVIEW_STATUS_CODE = _UID02148AV.ZZEventStatus;
                    _UID02148AV.ZZVIEW_STAGEU_CODE = _UID02148AV.ZZEventStage;
                }
            }

            // Exceptions are handed to the view whatever the status, so a retrieve that is not
            // verified still reports its errors.
            _UID02148AV.Exceptions = loBizEngine.Exceptions;
        }

        public override void OnDefault()
        {
            // The model's result is committed and shown only when it carries no exceptions.
            // Otherwise the view keeps its current entity and receives only the exception list.
            UID02148AE loBizEngine = _UID02148AM.Default(_UID02148AV.Entity);
            if (loBizEngine.Exceptions.Count == 0)
            {
                // Commits the StreamContext that Process opened and gave to the model, before the
                // view is updated with the new entity.
                Trans.Commit();
                _UID02148AV.Entity = loBizEngine;
                _UID02148AV.ZZVIEW_STATUS_CODE = _UID02148AV.ZZEventStatus;
                _UID02148AV.ZZVIEW_STAGEU_CODE = _UID02148AV.ZZEventStage;
            }
            _UID02148AV.Exceptions = loBizEngine.Exceptions;
        }

        public override void OnUpdate()
        {
            // Follows the same pattern as OnDefault: the exceptions are traced, then the handler
            // commits and updates the view only when the list is empty.
            UID02148AE loBizEngine = _UID02148AM.Update(_UID02148AV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + loBizEngine.DATA_STATUS_CODE);

            foreach (LogisticException ex in loBizEngine.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + ex.Name + " - " + ex.Logistic + " - " + ex.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + loBizEngine.Exceptions.Count);

            if (loBizEngine.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02148AV.Entity = loBizEngine;
                _UID02148AV.ZZVIEW_STATUS_CODE = _UID02148AV.ZZEventStatus;
                _UID02148AV.ZZVIEW_STAGEU_CODE = _UID02148AV.ZZEventStage;
            }
            _UID02148AV.Exceptions = loBizEngine.Exceptions;
        }

        public override void OnAddNew()
        {
            // Same commit-on-no-exceptions pattern as OnUpdate, applied to the model's AddNew
            // result.
            UID02148AE loBizEngine = _UID02148AM.AddNew(_UID02148AV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + loBizEngine.DATA_STATUS_CODE);

            foreach (LogisticException ex in loBizEngine.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + ex.Name + " - " + ex.Logistic + " - " + ex.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + loBizEngine.Exceptions.Count);

            if (loBizEngine.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02148AV.Entity = loBizEngine;
                _UID02148AV.ZZVIEW_STATUS_CODE = _UID02148AV.ZZEventStatus;
                _UID02148AV.ZZVIEW_STAGEU_CODE = _UID02148AV.ZZEventStage;
            }
            _UID02148AV.Exceptions = loBizEngine.Exceptions;
        }

        public override void OnDelete()
        {
            UID02148AE loBizEngine = _UID02148AM.Delete(_UID02148AV.Entity);
            // The exception list is copied before OnRetrieve("NEXT") runs, because that call
            // overwrites _UID02148AV.Exceptions with the retrieve's own list. The final assignment
            // below puts the delete's exceptions back in place.
            List<LogisticException> loExceptions = new List<LogisticException>(loBizEngine.Exceptions);
            if (loBizEngine.Exceptions.Count == 0)
            {
                Trans.Commit();
                // 'NEXT' matches none of the named codes, so this retrieve uses only the UID02147A
                // panel APPV_CODE and the LOGON_ID already on the view's entity.
                OnRetrieve("NEXT");
                _UID02148AV.ZZVIEW_STATUS_CODE = _UID02148AV.ZZEventStatus;
                _UID02148AV.ZZVIEW_STAGEU_CODE = _UID02148AV.ZZEventStage;
            }
            _UID02148AV.Exceptions = loExceptions;
        }

        public override void OnUserDef(string cAction_Code, string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            _XEventArgs.Events = cAction_Code;
            // STATUS_CODE is read from the view before a successful call replaces
            // ZZVIEW_STATUS_CODE below.
            _XEventArgs.STATUS_CODE = _UID02148AV.ZZVIEW_STATUS_CODE;
            _XEventArgs.Sender = "UID02148A";
            UID02148AE loBizEngine = _UID02148AM.UserDefine(_XEventArgs, _UID02148AV.Entity);
            // This path makes no Trans.Commit call, unlike the default, add, update and delete
            // handlers.
            if (loBizEngine.Exceptions.Count == 0)
            {
                _UID02148AV.Entity = loBizEngine;
                _UID02148AV.ZZVIEW_STATUS_CODE = _UID02148AV.ZZEventStatus;
                _UID02148AV.ZZVIEW_STAGEU_CODE = _UID02148AV.ZZEventStage;
                ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
            }
            _UID02148AV.Exceptions = loBizEngine.Exceptions;
        }

        #endregion

        public override void Process()
        {
            try
            {
                // Opens on the DbName set by OnInit. The same StreamContext is given to the model,
                // so the commits in the handlers and the rollback here all act on one context.
                Trans = new StreamContext(DbName);
                Trans.Writeable = true;	// required 必須在transaction內執行 多個ORM 時
                _UID02148AM.Trans = Trans;	// required ORM,需要透過UI傳遞 transaction 資訊
                _UID02148AM.ZZLiveBlock = _UID02148AV.ZZLiveBlock;
                _UID02148AM.Initialize();

                base.Process();

                ZZTrace.Debug(ZFILE_NAME, "Process");
            }
            catch (LogisticException ex)
            {
                // Business exceptions are added to the view's exception list; other exceptions in
                // the next catch are only written to the trace.
                _UID02148AV.Exceptions.Add(ex);
                ZZTrace.Error(ZFILE_NAME, ex);
                try
                {
                    // A rollback failure is caught and logged so the finally block can still close
                    // the context.
                    Trans.RollBack();
                }
                catch (Exception exx)
                {
                    ZZTrace.Error(ZFILE_NAME, exx);
                }
            }
            catch (Exception ex)
            {
                ZZTrace.Error(ZFILE_NAME, ex);
                try
                {
                    Trans.RollBack();
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Runs after both success and failure, after any rollback attempt.
                Trans.Close();
                ZZTrace.Debug(ZFILE_NAME, "Finally");
            }
        }
        public override void OnInit(HttpContext objHttpContext)
        {
            // The view is initialised from the HTTP context first, because DbName, the event args,
            // the view status and the logon id are all read from it. setValue is called only after
            // these copies.
            _UID02148AV.OnInit(objHttpContext);
            DbName = _UID02148AV.DbName;
            base.ZZEventArgs = _UID02148AV.ZZEventArgs;
            base.ZZVIEW_STATUS_CODE = _UID02148AV.ZZVIEW_STATUS_CODE;
            _UID02148AM.ZZLOGON_ID = _UID02148AV.ZZLOGON_ID;
            _UID02148AV.setValue();
        }

        public override void Render(HtmlTextWriter objTextWriter)
        {
            // getValue is called on the view before it renders, on every Render call.
            _UID02148AV.getValue();
            _UID02148AV.Render(objTextWriter);
        }
    }

    /// <summary>
    /// Data carrier passed between view and model. Its Exceptions list and DATA_STATUS_CODE decide
    /// whether the handlers commit and whether a retrieve is shown.
    /// </summary>
    public class UID02148AE : EntityObject
    {
        /// <summary>
        /// Fields default to empty strings and false, so a new entity carries blank keys rather
        /// than nulls.
        /// </summary>
        private string _APPV_CODE = "";
        private string _APPV_NAME01 = "";
        private string _APPV_NAME02 = "";
        private string _LOGON_ID = "";
        private string _USER_NAME01 = "";
        private string _USER_NAME02 = "";
        private bool _ACTIVE_BIT = false;
        /// <summary>
        /// Public list returned on the model's results. The handlers test its Count to decide
        /// whether to commit and update the view.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();

        /// <summary>
        /// APPV_CODE, LOGON_ID and ACTIVE_BIT are mapped to table ZNUSRAPM, while the four name
        /// properties are mapped to VARIABLE.
        /// </summary>
        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "APPV_CODE")]
        public string APPV_CODE
        {
            get
            {
                return _APPV_CODE;
            }
            set
            {
                _APPV_CODE = value;
            }
        }
        [AttributeMapping(TableName = "VARIABLE", ColumnName = "APPV_NAME01")]
        public string APPV_NAME01
        {
            get
            {
                return _APPV_NAME01;
            }
            set
            {
                _APPV_NAME01 = value;
            }
        }
        [AttributeMapping(TableName = "VARIABLE", ColumnName = "APPV_NAME02")]
        public string APPV_NAME02
        {
            get
            {
                return _APPV_NAME02;
            }
            set
            {
                _APPV_NAME02 = value;
            }
        }
        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "LOGON_ID")]
        public string LOGON_ID
        {
            get
            {
                return _LOGON_ID;
            }
            set
            {
                _LOGON_ID = value;
            }
        }
        [AttributeMapping(TableName = "VARIABLE", ColumnName = "USER_NAME01")]
        public string USER_NAME01
        {
            get
            {
                return _USER_NAME01;
            }
            set
            {
                _USER_NAME01 = value;
            }
        }
        [AttributeMapping(TableName = "VARIABLE", ColumnName = "USER_NAME02")]
        public string USER_NAME02
        {
            get
            {
                return _USER_NAME02;
            }
            set
            {
                _USER_NAME02 = value;
            }
        }
        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ACTIVE_BIT")]
        public bool ACTIVE_BIT
        {
            get
            {
                return _ACTIVE_BIT;
            }
            set
            {
                _ACTIVE_BIT = value;
            }
        }

        #region DataStreamHouse 寫入合約

        /// <summary>
        /// OnRetrieve accepts a returned entity only when this equals 'Verified'; the backing field
        /// declared further down starts as 'Unproven'.
        /// </summary>
        public string DATA_STATUS_CODE
        {
            get
            {
                return _DATA_STATUS_CODE;
            }
            set
            {
                _DATA_STATUS_CODE = value;
            }
        }

        //	資料權責別
        private string _DATA_ATVT_CODE = "";
        public string DATA_ATVT_CODE
        {
            get
            {
                return _DATA_ATVT_CODE;
            }
            set
            {
                _DATA_ATVT_CODE = value;
            }
        }
        private string _DATA_STATUS_CODE = "Unproven";

        //	ETL 的分類屬性，為關聯到 ATV
        private string _ATVT_CODE = "";
        public string ATVT_CODE
        {
            get
            {
                return _ATVT_CODE;
            }
            set
            {
                _ATVT_CODE = value;
            }
        }

        private string _P_DATA = "";
        public string P_DATA
        {
            get
            {
                return _P_DATA;
            }
            set
            {
                _P_DATA = value;
            }
        }

        //	常使用到的欄位
        private Wxf _Wxf = new Wxf();
        public Wxf Wxf
        {
            get
            {
                return _Wxf;
            }
            set
            {
                _Wxf = value;
            }
        }
        #endregion

        /// <summary>
        /// Each 'NAME=value' pair is encoded separately with ZZGeneral.Base64Encoder and the two
        /// are joined with '|'. For APPV_CODE 'A1' and LOGON_ID 'u1', the result is the encoding of
        /// 'APPV_CODE=A1', then '|', then the encoding of 'LOGON_ID=u1', which the PICKUP retrieve
        /// splits back into both keys.
        /// </summary>
        public string PK_DATA
        {
            get
            {
                return ZZGeneral.Base64Encoder("APPV_CODE=" + APPV_CODE)
                                            + "|" + ZZGeneral.Base64Encoder("LOGON_ID=" + LOGON_ID);
            }
        }

        /// <summary>
        /// The security and audit fields below carry no AttributeMapping, unlike the column
        /// properties above.
        /// </summary>
        private string _USECURITY_CODE1 = "";
        private string _USECURITY_CODE2 = "";
        private string _USECURITY_CODE3 = "";
        private string _USECURITY_CODE4 = "";
        private string _USECURITY_CODE5 = "";
        private string _USECURITY_CODE6 = "";
        private int _USECURITY_RIGHT = 50;

        private string _UZADD_DATE = "";
        private string _UZADD_USER = "";
        private string _UZCHG_DATE = "";
        private string _UZCHG_USER = "";

        public string USECURITY_CODE1
        {
            get
            {
                return _USECURITY_CODE1;
            }
            set
            {
                _USECURITY_CODE1 = value;
            }
        }
        public string USECURITY_CODE2
        {
            get
            {
                return _USECURITY_CODE2;
            }
            set
            {
                _USECURITY_CODE2 = value;
            }
        }
        public string USECURITY_CODE3
        {
            get
            {
                return _USECURITY_CODE3;
            }
            set
            {
                _USECURITY_CODE3 = value;
            }
        }
        public string USECURITY_CODE4
        {
            get
            {
                return _USECURITY_CODE4;
            }
            set
            {
                _USECURITY_CODE4 = value;
            }
        }

        public string USECURITY_CODE5
        {
            get
            {
                return _USECURITY_CODE5;
            }
            set
            {
                _USECURITY_CODE5 = value;
            }
        }

        public string USECURITY_CODE6
        {
            get
            {
                return _USECURITY_CODE6;
            }
            set
            {
                _USECURITY_CODE6 = value;
            }
        }

        public int USECURITY_RIGHT
        {
            get
            {
                return _USECURITY_RIGHT;
            }
            set
            {
                _USECURITY_RIGHT = value;
            }
        }

        public string UZADD_DATE
        {
            get
            {
                return _UZADD_DATE;
            }
            set
            {
                _UZADD_DATE = value;
            }
        }

        public string UZADD_USER
        {
            get
            {
                return _UZADD_USER;
            }
            set
            {
                _UZADD_USER = value;
            }
        }
        public string UZCHG_DATE
        {
            get
            {
                return _UZCHG_DATE;
            }
            set
            {
                _UZCHG_DATE = value;
            }
        }
        public string UZCHG_USER
        {
            get
            {
                return _UZCHG_USER;
            }
            set
            {
                _UZCHG_USER = value;
            }
        }

    }
}
