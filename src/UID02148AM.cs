/*
 * Business logic for one record type keyed by the pair APPV_CODE and LOGON_ID: it checks input,
 * fills defaults, runs a list search, pages through stored records, and adds, updates and deletes
 * ZNUSRAPM rows. Search, Retrieves, AddNew, Update and Delete first ask _DocsPermission for the
 * right that matches the action. Refusals and bad input are reported by adding LogisticException
 * entries to _Entity.Exceptions and returning the same entity. AddNew and Update both call Verify,
 * and after any read or write the name columns are copied back from ZNAPVCDM and ZNUSERTM.
 * Initialize has to run before the other methods, and the query fields and
 * _DataPermission.TABLE_NAME are shared scratch state that each lookup sets again just before
 * using it.
 */
using System;
using System.Collections.Generic;
using System.Web;

using Dot.StreamObject;

using Ixlelin.Entity;

using Ixlelin.Framework;

using Ixlelin.Framework.Business;

using Ixlelin.Framework.Util;



namespace Ixlelin.UserPanel
{

    /// <summary>
    /// Inherits Trans, ZZLiveBlock and ZZLOGON_ID from BLogic; all methods read and write through
    /// that Trans, so one instance works within one transaction.
    /// </summary>
    public class UID02148AM : BLogic
    {
        /// <summary>
        /// Tag passed to every ZZTrace.Debug call, so trace lines from this class can be told
        /// apart.
        /// </summary>
        private const string ZFILE_NAME = "UID02148AM";

        private const string IXLELIN_EDITION = "MIN";
        /// <summary>
        /// Scratch query object shared by all methods; each lookup builds a new one and overwrites
        /// this field, so nothing in it carries over between calls.
        /// </summary>
        private CriteriaRetrieve objRetrieveEntity;

        /// <summary>
        /// Holds the rows of the most recent lookup; every branch reads it right after the retrieve
        /// that filled it.
        /// </summary>
        private List<EntityObject> objEntityContainer;

        /// <summary>
        /// Root condition of the current objRetrieveEntity; it must belong to that query, so it is
        /// always taken from objRetrieveEntity.NewCondition() right after the query is created.
        /// </summary>
        private Condition objCondition;

        /// <summary>
        /// Source of default field values in Default; getDefault receives the field name and the
        /// current value and returns the value to keep.
        /// </summary>
        private ZZDefault objDefault = new ZZDefault();

        /// <summary>
        /// Adds row-level access filters to queries and supplies the security codes for new rows;
        /// its TABLE_NAME decides which table's rules apply and is changed before each use.
        /// </summary>
        private ZZDataPermission _DataPermission = new ZZDataPermission();

        /// <summary>
        /// Answers whether the logon id holds the ACCESS, ADDNEW, UPDATE or DELETE right on this
        /// code.
        /// </summary>
        private ZZDocsPermission _DocsPermission = new ZZDocsPermission();

        /// <summary>
        /// Reads the ZZOrderByAsc setting that sets the paging direction in Retrieves.
        /// </summary>
        private ZZSetting _Setting = new ZZSetting();

        /// <summary>
        /// Turns stored date values into the strings placed in the UZADD_DATE and UZCHG_DATE
        /// fields.
        /// </summary>
        private XConvert _Convert = new XConvert();

        public UID02148AM()
        {

            // The code is set here, before Initialize, so objDefault already knows which code's
            // defaults to return when Default runs.
            objDefault.UID_CODE = "UID02148A";

        }



        /// <summary>

        /// Initializes this instance.

        /// </summary>

        public void Initialize()
        {
            // Copies the block, transaction and logon id into each helper; the later methods use
            // these helpers and do not set these values again, so this must run first.
            objDefault.ZZLiveBlock = this.ZZLiveBlock;

            objDefault.Trans = this.Trans;

            objDefault.ZZLOGON_ID = this.ZZLOGON_ID;

            _Convert.ZZLiveBlock = this.ZZLiveBlock;

            _Convert.Trans = this.Trans;

            _DataPermission.ZZLiveBlock = this.ZZLiveBlock;

            _DataPermission.Trans = this.Trans;

            // Table-level access rights are loaded for ZNUSRAPM at once; Verify and the lookups
            // later point TABLE_NAME at other tables, which is why AddNew sets it back before it
            // reads the rights again.
            _DataPermission.TABLE_NAME = "ZNUSRAPM";

            _DataPermission.ZZLOGON_ID = this.ZZLOGON_ID;

            // Loads the access rights for the table named just above; later AccessCondition calls
            // and ACCESS_AUTH reads depend on this step.
            _DataPermission.DataAccessRight();

            _DocsPermission.ZZLiveBlock = this.ZZLiveBlock;

            _DocsPermission.Trans = this.Trans;

            _Setting.ZZLOGON_ID = this.ZZLOGON_ID;

            _Setting.Trans = this.Trans;

        }



        #region "1980--Verify"



        /// <summary>

        /// 1. verify APPV_CODE : APPV_CODE required || APPV_CODE is exists

        /// 2. verify LOGON_ID : LOGON_ID required || LOGON_ID is exists

        /// </summary>

        /// <param name="_Entity">The _ entity.</param>

        /// <returns></returns>

        public UID02148AE Verify(UID02148AE _Entity)
        {
            // Trims both keys in place, so padded input such as "  A1 " is stored and compared as
            // "A1"; the caller gets the trimmed values back.
            _Entity.APPV_CODE = _Entity.APPV_CODE.Trim();

            _Entity.LOGON_ID = _Entity.LOGON_ID.Trim();

            // Checks for missing keys; each missing key adds one DataMiss entry, and both can be
            // reported in one call.
            if (Util.IsNullOrEmpty(_Entity.APPV_CODE))
            {
                _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataMiss", ""));

            }

            if (Util.IsNullOrEmpty(_Entity.LOGON_ID))
            {
                _Entity.Exceptions.Add(new LogisticException("LOGON_ID", "DataMiss", ""));

            }



            // Existence check against ZNAPVCDM, run only for a non-empty code; Top = 1 means at
            // most the first matching row is read.
            if (!Util.IsNullOrEmpty(_Entity.APPV_CODE))
            {
                objRetrieveEntity = new CriteriaRetrieve(typeof(ZNAPVCDMEntity));

                objRetrieveEntity.Top = 1;

                objCondition = objRetrieveEntity.NewCondition();

                objCondition.Equals("APPV_CODE", _Entity.APPV_CODE);



                // TABLE_NAME must name the table being queried before AccessCondition, so the
                // access filter added to the query follows that table's rules.
                _DataPermission.TABLE_NAME = "ZNAPVCDM";

                _DataPermission.AccessCondition(objCondition);



                objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);

                // A code that does not exist and a found row whose Verified is false both give
                // DataNotFd with the rejected value as its detail.
                if (objEntityContainer.Count == 0)
                {
                    _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataNotFd", _Entity.APPV_CODE));

                }
                else
                {
                    ZNAPVCDMEntity objEntity = (ZNAPVCDMEntity)objEntityContainer[0];

                    // On a match, the stored value replaces the input, so later steps use exactly
                    // what the table holds.
                    if (objEntity.Verified)
                    {
                        _Entity.APPV_CODE = objEntity.APPV_CODE;

                    }
                    else
                    {
                        _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataNotFd", _Entity.APPV_CODE));

                    }



                }

            }



            // Same existence check as above, for LOGON_ID against ZNUSERTM, with its own
            // TABLE_NAME and access filter.
            if (!Util.IsNullOrEmpty(_Entity.LOGON_ID))
            {
                objRetrieveEntity = new CriteriaRetrieve(typeof(ZNUSERTMEntity));

                objRetrieveEntity.Top = 1;

                objCondition = objRetrieveEntity.NewCondition();

                objCondition.Equals("LOGON_ID", _Entity.LOGON_ID);



                _DataPermission.TABLE_NAME = "ZNUSERTM";

                _DataPermission.AccessCondition(objCondition);



                objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);

                if (objEntityContainer.Count == 0)
                {
                    _Entity.Exceptions.Add(new LogisticException("LOGON_ID", "DataNotFd", _Entity.LOGON_ID));

                }
                else
                {
                    ZNUSERTMEntity objEntity = (ZNUSERTMEntity)objEntityContainer[0];

                    if (objEntity.Verified)
                    {
                        _Entity.LOGON_ID = objEntity.LOGON_ID;

                    }
                    else
                    {
                        _Entity.Exceptions.Add(new LogisticException("LOGON_ID", "DataNotFd", _Entity.LOGON_ID));

                    }



                }

            }



            return _Entity;

        }



        /// <summary>
        /// Verifies each entity in turn; the result keeps the input order and holds the same
        /// objects, which Verify changes in place.
        /// </summary>
        public List<UID02148AE> Verify(List<UID02148AE> _Entitys)
        {
            List<UID02148AE> oResult = new List<UID02148AE>();

            foreach (UID02148AE oEntity in _Entitys)
            {
                oResult.Add(Verify(oEntity));
            }

            return oResult;
        }



        #endregion



        #region "1990--Default"



        /// <summary>

        /// 1990--Default

        /// </summary>

        /// <param name="_Entity">The _ entity.</param>

        /// <returns></returns>

        public UID02148AE Default(UID02148AE _Entity)
        {
            // Each field is passed through objDefault, which receives the current value; this
            // happens before the name lookup below, so stored names replace any defaults for
            // APPV_NAME01 and APPV_NAME02.
            _Entity.APPV_NAME01 = objDefault.getDefault("APPV_NAME01", _Entity.APPV_NAME01);

            _Entity.APPV_NAME02 = objDefault.getDefault("APPV_NAME02", _Entity.APPV_NAME02);

            _Entity.LOGON_ID = objDefault.getDefault("LOGON_ID", _Entity.LOGON_ID);

            _Entity.USER_NAME01 = objDefault.getDefault("USER_NAME01", _Entity.USER_NAME01);

            _Entity.USER_NAME02 = objDefault.getDefault("USER_NAME02", _Entity.USER_NAME02);

            _Entity.ACTIVE_BIT = objDefault.getDefault("ACTIVE_BIT", _Entity.ACTIVE_BIT);



            ZZTrace.Debug(ZFILE_NAME, "_Entity.APPV_CODE=" + _Entity.APPV_CODE);

            // When a code is present, its names are loaded from ZNAPVCDM; a missing or unverified
            // row leaves the fields unchanged and adds no exception, unlike Verify.
            if (!Util.IsNullOrEmpty(_Entity.APPV_CODE))
            {
                objRetrieveEntity = new CriteriaRetrieve(typeof(ZNAPVCDMEntity));

                objRetrieveEntity.Top = 1;

                objCondition = objRetrieveEntity.NewCondition();

                objCondition.Equals("APPV_CODE", _Entity.APPV_CODE);



                _DataPermission.TABLE_NAME = "ZNAPVCDM";

                _DataPermission.AccessCondition(objCondition);



                objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);

                ZZTrace.Debug(ZFILE_NAME, "ZNAPVCDM" + objEntityContainer.Count);

                // Only the first row is used, since Top is 1.
                if (objEntityContainer.Count > 0)
                {
                    ZNAPVCDMEntity objEntity = (ZNAPVCDMEntity)objEntityContainer[0];

                    if (objEntity.Verified)
                    {
                        _Entity.APPV_CODE = objEntity.APPV_CODE;

                        _Entity.APPV_NAME01 = objEntity.APPV_NAME01;

                        _Entity.APPV_NAME02 = objEntity.APPV_NAME02;

                    }
                    else
                    {

                    }


                }
                else
                {
                }
            }


            return _Entity;

        }



        /// <summary>
        /// Applies Default to each entity and returns them in input order; the returned list holds
        /// the same objects.
        /// </summary>
        public List<UID02148AE> Default(List<UID02148AE> _Entitys)
        {
            List<UID02148AE> oResult = new List<UID02148AE>();

            foreach (UID02148AE oEntity in _Entitys)
            {
                oResult.Add(Default(oEntity));
            }

            return oResult;
        }



        #endregion



        #region "2000--Search"



        /// <summary>

        /// 2000--Search

        /// </summary>

        /// <param name="objEventArgs">The obj event args.</param>

        /// <param name="_Entity">The _ entity.</param>

        /// <returns></returns>

        public UID02148AE Search(XEventArgs objEventArgs, UID02148AE _Entity)
        {
            // Without the ACCESS right the search stops here and the entity comes back with only
            // NotAccessRight added, with no Wxf set.
            if (!_DocsPermission.AccessRight("UID02148A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02148A", "NotAccessRight", ""));

                return _Entity;
            }



            ZZSQLStatement objZZSQLStatement = new ZZSQLStatement();

            objZZSQLStatement.Trans = this.Trans;

            objZZSQLStatement.UID_CODE = "UID02148A";

            objZZSQLStatement.ZZLiveBlock = this.ZZLiveBlock;

            // The statement is limited to one row more than objEventArgs.Top; with Top 20, up to
            // 21 rows come back, and QueryRows below uses the same limit.
            objZZSQLStatement.Restrict = objEventArgs.Top + 1;

            objZZSQLStatement.Process("QID02148A");



            ZZQLite objZZQLite = objZZSQLStatement.oZZQLite;



            // Adds up to three filters, each built from a T/V pair of the event data;
            // AddXWhereClause receives each pair as given.
            objZZQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);



            objZZQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);



            objZZQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);



            // Make must run after all clauses are added, because the SQL text read below is
            // produced from them.
            objZZQLite.Make();



            QueryRows objQueryRows = new QueryRows(Trans);

            objQueryRows.CommandText = objZZQLite.SQLStatement;

            objQueryRows.Top = objEventArgs.Top + 1;

            objQueryRows.Open();



            Wxf wxf = new Wxf();



            // The Wxf column layout is declared from AttributeMappings before any row is added, so
            // every row written below has the same columns.
            wxf.XDeclareStart();

            foreach (AttributeMapping oAttributeMapping in objZZQLite.AttributeMappings)
            {
                wxf.XDeclare(oAttributeMapping);

            }

            wxf.XDeclareFinal();



            ZZCOLUMN objZZCOLUMN = new ZZCOLUMN();

            objZZCOLUMN.Trans = Trans;



            // Walks the result set row by row; every row becomes one Wxf record along with its key
            // string.
            while (!objQueryRows.EOF)
            {

                // The key string is reset for each row, so keys of one row never mix into the
                // next.
                string PK_DATA = "";



                wxf.AddNew();



                int iColumn = 0;



                foreach (AttributeMapping oAttributeMapping in objZZQLite.AttributeMappings)
                {
                    // Reads by position: the SQL columns must come in the same order as
                    // AttributeMappings, because iColumn counts along both lists together.
                    Object queryValue = objQueryRows[iColumn];



                    wxf[oAttributeMapping.Name] = queryValue;



                    // Loads the column definition of the mapped table and column to see whether it
                    // belongs to the primary key.
                    objZZCOLUMN.getDefault(oAttributeMapping.TableName, oAttributeMapping.ColumnName);

                    if (objZZCOLUMN.PK_COLUMN_BIT)
                    {
                        if (PK_DATA != "")
                        {
                            PK_DATA += "|";
                        }


                        // Each key column adds Base64 of "COLUMN=value", joined with "|"; with key
                        // columns A=1 and B=x the string is Base64("A=1") + "|" + Base64("B=x"),
                        // and a row with no key columns gets "".
                        PK_DATA += ZZGeneral.Base64Encoder(oAttributeMapping.ColumnName + "=" + queryValue);

                    }
                    iColumn++;

                }

                // PK_DATA is set before Update so it is stored with this row.
                wxf.PK_DATA = PK_DATA;



                wxf.Update();



                objQueryRows.MoveNext();

            }



            // The reader is closed once all rows are copied, and only then is the grid handed to
            // the entity.
            objQueryRows.Close();



            _Entity.Wxf = wxf;



            return _Entity;

        }



        #endregion



        #region "2100--Retrieves"



        /// <summary>

        /// 2100--Retrieves

        /// </summary>

        /// <param name="objEventArgs">The obj event args.</param>

        /// <param name="_Entity">The _ entity.</param>

        /// <returns></returns>

        public UID02148AE Retrieves(XEventArgs objEventArgs, UID02148AE _Entity)
        {
            // Without the ACCESS right no query runs; the entity comes back unchanged apart from
            // NotAccessRight.
            if (!_DocsPermission.AccessRight("UID02148A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02148A", "NotAccessRight", ""));

                return _Entity;
            }







            objRetrieveEntity = new CriteriaRetrieve(typeof(ZNUSRAPMEntity));

            // Unlike the lookups, this query takes its row limit from the event arguments, but
            // only the first row returned is used below.
            objRetrieveEntity.Top = objEventArgs.Top;

            objCondition = objRetrieveEntity.NewCondition();



            #region "Set OrderBy"



            // Sets the direction for every case below; without a stored setting the default "YES"
            // gives ascending order, and LAST and PREV use the opposite direction.
            bool ZZOrderByAsc = _Setting.getBoolean("ZZOrderByAsc", "YES");



            switch (objEventArgs.UDEF_CODE)
            {



                // FIRST orders by APPV_CODE in the set direction with no extra filter, so the
                // first row is the first record.
                case "FIRST":

                    objRetrieveEntity.OrderBy("APPV_CODE", ZZOrderByAsc);



                    break;

                // LAST reverses the order instead of reading to the end, so the first row returned
                // is the last record.
                case "LAST":

                    objRetrieveEntity.OrderBy("APPV_CODE", !ZZOrderByAsc);



                    break;

                case "NEXT":

                    // Without P_DATA the step is taken on LOGON_ID; with P_DATA the step is taken
                    // past that APPV_CODE value. In both cases the rows are then ordered by
                    // APPV_CODE in the set direction.
                    if (_Entity.P_DATA == "")
                    {
                        if (ZZOrderByAsc)
                        {

                            objCondition.GreaterThan("LOGON_ID", _Entity.LOGON_ID);



                        }
                        else
                        {

                            objCondition.LessThan("LOGON_ID", _Entity.LOGON_ID);



                        }
                    }
                    else
                    {
                        if (ZZOrderByAsc)
                        {

                            objCondition.GreaterThan("APPV_CODE", _Entity.P_DATA);



                        }
                        else
                        {

                            objCondition.LessThan("APPV_CODE", _Entity.P_DATA);



                        }

                    }



                    objRetrieveEntity.OrderBy("APPV_CODE", ZZOrderByAsc);



                    break;

                // PREV always steps on LOGON_ID, with the comparison and order flipped from NEXT,
                // so the nearest earlier row comes first.
                case "PREV":

                    if (ZZOrderByAsc)
                    {
                        objCondition.LessThan("LOGON_ID", _Entity.LOGON_ID);



                    }
                    else
                    {
                        objCondition.GreaterThan("LOGON_ID", _Entity.LOGON_ID);



                    }



                    objRetrieveEntity.OrderBy("APPV_CODE", !ZZOrderByAsc);



                    break;

                // CANCEL adds no case filter; the APPV_CODE filter after the switch still applies
                // when that field is set.
                case "CANCEL":

                    objRetrieveEntity.OrderBy("APPV_CODE", ZZOrderByAsc);



                    break;



                // LOOKUP builds one Expression per listed column, all matched against the same
                // LOOKUP_DATA.
                case "LOOKUP":

                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);

                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);



                    string LOOKUP_COLUMN_NAME = objEventArgs.Data["LOOKUP_COLUMN_NAME"];

                    string LOOKUP_DATA = objEventArgs.Data["LOOKUP_DATA"];



                    // The ";" is appended before splitting, so "A;B" becomes "A;B;" and splits
                    // into "A", "B" and a trailing "", and the loop visits all three entries.
                    LOOKUP_COLUMN_NAME += ";";

                    String[] LOOKUP_COLUMN_NAMEs = LOOKUP_COLUMN_NAME.Split(';');



                    for (int i = 0; i < LOOKUP_COLUMN_NAMEs.Length; i++)
                    {
                        string strColumn = LOOKUP_COLUMN_NAMEs[i];



                        // With more than one data entry, each column's expression goes into a new
                        // condition made from the root; otherwise it is added straight to the root
                        // condition.
                        if (objEventArgs.Data.Count > 1)
                        {
                            Condition objCondition = this.objCondition.NewCondition();



                            objCondition.Expression(strColumn, LOOKUP_DATA);

                        }
                        else
                        {
                            this.objCondition.Expression(strColumn, LOOKUP_DATA);

                        }

                    }



                    objRetrieveEntity.OrderBy("APPV_CODE", ZZOrderByAsc);



                    break;

                // ACTIVETAB narrows to the current LOGON_ID if one is set, ordered by APPV_CODE.
                case "ACTIVETAB":



                    if (_Entity.LOGON_ID != "")
                    {
                        objCondition.Equals("LOGON_ID", _Entity.LOGON_ID);

                    }



                    objRetrieveEntity.OrderBy("APPV_CODE", ZZOrderByAsc);



                    break;

                // Any other code filters on whichever of the two keys are non-empty; with both
                // empty every row is a candidate.
                default:

                    if (_Entity.APPV_CODE != "")
                    {
                        objCondition.Equals("APPV_CODE", _Entity.APPV_CODE);

                    }



                    if (_Entity.LOGON_ID != "")
                    {
                        objCondition.Equals("LOGON_ID", _Entity.LOGON_ID);

                    }



                    objRetrieveEntity.OrderBy("APPV_CODE", ZZOrderByAsc);



                    break;

            }



            #endregion



            // The access filter is added after the case filters, so it narrows every branch alike;
            // TABLE_NAME still holds whatever table the last call set.
            _DataPermission.AccessCondition(objCondition);



            // Applied after the switch for every case, including NEXT and PREV, so a set APPV_CODE
            // keeps all paging within that code.
            if (!Util.IsNullOrEmpty(_Entity.APPV_CODE)) objCondition.Equals("APPV_CODE", _Entity.APPV_CODE);



            List<ZNUSRAPMEntity> objEntitys = this.Trans.RetrieveEntitys<ZNUSRAPMEntity>(objRetrieveEntity);



            ZZTrace.Debug(ZFILE_NAME, "...123456...[" + objEntitys.Count);

            // When nothing is found, the result depends on the action: NEXT gives DataEOF, PREV
            // gives DataBOF, and FIRST and LAST give DataBlank, each with an early return. LOOKUP
            // and ACTIVETAB add nothing.
            if (objEntitys.Count == 0 && objEventArgs.UDEF_CODE == "NEXT")
            {
                _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataEOF", "DataEOF"));

                return _Entity;

            }
            else if (objEntitys.Count == 0 && objEventArgs.UDEF_CODE == "PREV")
            {
                _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataBOF", "DataBOF"));

                return _Entity;

            }
            else if (objEntitys.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST"))
            {
                _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataBlank", "DataBlank"));

                return _Entity;

            }
            else if (objEntitys.Count == 0 && (objEventArgs.UDEF_CODE == "LOOKUP" || objEventArgs.UDEF_CODE == "ACTIVETAB"))
            {
                //不需要回應

            }
            else if (objEntitys.Count == 0)
            {
                // Any other action with no rows adds no exception; only CANCEL sets the status to
                // Verified.
                if (objEventArgs.UDEF_CODE == "CANCEL")
                {
                    _Entity.DATA_STATUS_CODE = "Verified";

                }

            }
            else
            {
                // Only the first row is copied to the entity, so with the NEXT ordering this is
                // the nearest following record.
                ZNUSRAPMEntity item = objEntitys[0];


                ZZTrace.IXLELIN_DEBUG_LOG = true;


                _Entity.APPV_CODE = item.APPV_CODE;



                _Entity.LOGON_ID = item.LOGON_ID;



                _Entity.ACTIVE_BIT = item.ACTIVE_BIT;



                // Stored dates are turned into strings through _Convert before they reach the
                // entity fields.
                _Entity.UZADD_DATE = _Convert.ToDateTimeString(item.ZADD_DATE);

                _Entity.UZADD_USER = item.ZADD_USER;



                _Entity.UZCHG_DATE = _Convert.ToDateTimeString(item.ZCHG_DATE);

                _Entity.UZCHG_USER = item.ZCHG_USER;



                _Entity.USECURITY_CODE1 = item.ZSECURITY_CODE1;

                _Entity.USECURITY_CODE2 = item.ZSECURITY_CODE2;

                _Entity.USECURITY_CODE3 = item.ZSECURITY_CODE3;

                _Entity.USECURITY_CODE4 = item.ZSECURITY_CODE4;

                _Entity.USECURITY_CODE5 = item.ZSECURITY_CODE5;

                _Entity.USECURITY_CODE6 = item.ZSECURITY_CODE6;





                ZZTrace.Debug(ZFILE_NAME, "_Entity.APPV_CODE=" + _Entity.APPV_CODE);

                // The name fields are filled from the key values just copied from the row; a
                // missing or unverified reference row leaves them unchanged.
                if (!Util.IsNullOrEmpty(_Entity.APPV_CODE))
                {
                    objRetrieveEntity = new CriteriaRetrieve(typeof(ZNAPVCDMEntity));

                    objRetrieveEntity.Top = 1;

                    objCondition = objRetrieveEntity.NewCondition();

                    objCondition.Equals("APPV_CODE", _Entity.APPV_CODE);



                    _DataPermission.TABLE_NAME = "ZNAPVCDM";

                    _DataPermission.AccessCondition(objCondition);



                    objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);

                    ZZTrace.Debug(ZFILE_NAME, "ZNAPVCDM" + objEntityContainer.Count);

                    if (objEntityContainer.Count > 0)
                    {
                        ZNAPVCDMEntity objEntity = (ZNAPVCDMEntity)objEntityContainer[0];

                        if (objEntity.Verified)
                        {
                            _Entity.APPV_CODE = objEntity.APPV_CODE;

                            _Entity.APPV_NAME01 = objEntity.APPV_NAME01;

                            _Entity.APPV_NAME02 = objEntity.APPV_NAME02;

                        }
                        else
                        {

                        }


                    }
                    else
                    {
                    }
                }






                ZZTrace.Debug(ZFILE_NAME, "_Entity.LOGON_ID=" + _Entity.LOGON_ID);

                // Same name lookup for LOGON_ID against ZNUSERTM, with TABLE_NAME switched first.
                if (!Util.IsNullOrEmpty(_Entity.LOGON_ID))
                {
                    objRetrieveEntity = new CriteriaRetrieve(typeof(ZNUSERTMEntity));

                    objRetrieveEntity.Top = 1;

                    objCondition = objRetrieveEntity.NewCondition();

                    objCondition.Equals("LOGON_ID", _Entity.LOGON_ID);



                    _DataPermission.TABLE_NAME = "ZNUSERTM";

                    _DataPermission.AccessCondition(objCondition);



                    objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);

                    ZZTrace.Debug(ZFILE_NAME, "ZNUSERTM" + objEntityContainer.Count);

                    if (objEntityContainer.Count > 0)
                    {
                        ZNUSERTMEntity objEntity = (ZNUSERTMEntity)objEntityContainer[0];

                        if (objEntity.Verified)
                        {
                            _Entity.LOGON_ID = objEntity.LOGON_ID;

                            _Entity.USER_NAME01 = objEntity.USER_NAME01;

                            _Entity.USER_NAME02 = objEntity.USER_NAME02;

                        }
                        else
                        {

                        }


                    }
                    else
                    {
                    }
                }




                // Set only in the branch that found a row; together with the CANCEL case above,
                // these are the only places this method sets the status.
                _Entity.DATA_STATUS_CODE = "Verified";

            }



            return _Entity;

        }



        #endregion



        #region "2200--AddNew"



        /// <summary>

        /// 2200--AddNew

        /// </summary>

        /// <param name="_Entity">The _ entity.</param>

        /// <returns></returns>

        public UID02148AE AddNew(UID02148AE _Entity)
        {
            // Without the ADDNEW right nothing is checked or written.
            if (!_DocsPermission.AccessRight("UID02148A", ZZLOGON_ID, "ADDNEW"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02148A", "NotAddnewRight", ""));

                return _Entity;
            }



            // Sets the activity code before Verify, so Verify and whatever reads the entity later
            // see which action is running.
            _Entity.ATVT_CODE = "ADDNEW";



            // Verify trims and checks both keys; any exception, from this call or added earlier,
            // stops the insert before the database is touched.
            _Entity = Verify(_Entity);

            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;

            }



            #region "3100--ZNUSRAPM"



            // Only the two key fields are set before RetrieveEntity, which loads by them and shows
            // in Verified whether a row with this key pair already exists.
            ZNUSRAPMEntity objZNUSRAPM = new ZNUSRAPMEntity();









            objZNUSRAPM.APPV_CODE = _Entity.APPV_CODE;

            objZNUSRAPM.LOGON_ID = _Entity.LOGON_ID;

            Trans.RetrieveEntity(objZNUSRAPM);

            // A pair that already exists gives DataExist and no write.
            if (objZNUSRAPM.Verified)
            {
                _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataExist", _Entity.APPV_CODE));

                return _Entity;

            }



            // The add stamp uses local server time and the current logon id.
            objZNUSRAPM.ZADD_DATE = DateTime.Now;

            objZNUSRAPM.ZADD_USER = ZZLOGON_ID;

            // TABLE_NAME is set back to ZNUSRAPM because Verify left it pointing at ZNUSERTM; the
            // rights read here supply the six security codes and the security right stamped on the
            // new row.
            _DataPermission.TABLE_NAME = "ZNUSRAPM";

            _DataPermission.DataAccessRight();

            objZNUSRAPM.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");

            objZNUSRAPM.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");

            objZNUSRAPM.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");

            objZNUSRAPM.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");

            objZNUSRAPM.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");

            objZNUSRAPM.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");

            objZNUSRAPM.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");



            // The stamps are copied to the entity before the save, so the caller sees them even
            // though they are read from the unsaved object; the change fields carry whatever the
            // new object holds.
            _Entity.UZADD_DATE = _Convert.ToDateTimeString(objZNUSRAPM.ZADD_DATE);
            _Entity.UZADD_USER = objZNUSRAPM.ZADD_USER;
            _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objZNUSRAPM.ZCHG_DATE);
            _Entity.UZCHG_USER = objZNUSRAPM.ZCHG_USER;
            _Entity.USECURITY_CODE1 = objZNUSRAPM.ZSECURITY_CODE1;
            _Entity.USECURITY_CODE2 = objZNUSRAPM.ZSECURITY_CODE2;
            _Entity.USECURITY_CODE3 = objZNUSRAPM.ZSECURITY_CODE3;
            _Entity.USECURITY_CODE4 = objZNUSRAPM.ZSECURITY_CODE4;
            _Entity.USECURITY_CODE5 = objZNUSRAPM.ZSECURITY_CODE5;
            _Entity.USECURITY_CODE6 = objZNUSRAPM.ZSECURITY_CODE6;

            objZNUSRAPM.APPV_CODE = _Entity.APPV_CODE;



            objZNUSRAPM.LOGON_ID = _Entity.LOGON_ID;



            objZNUSRAPM.ACTIVE_BIT = _Entity.ACTIVE_BIT;





            // Writes the row; the name lookups below run only after it and do not change the saved
            // row.
            Trans.SaveChanges(objZNUSRAPM);





            ZZTrace.Debug(ZFILE_NAME, "_Entity.APPV_CODE=" + _Entity.APPV_CODE);

            // Fills APPV_NAME01 and APPV_NAME02 for the saved code; a missing reference row leaves
            // them as they were.
            if (!Util.IsNullOrEmpty(_Entity.APPV_CODE))
            {
                objRetrieveEntity = new CriteriaRetrieve(typeof(ZNAPVCDMEntity));

                objRetrieveEntity.Top = 1;

                objCondition = objRetrieveEntity.NewCondition();

                objCondition.Equals("APPV_CODE", _Entity.APPV_CODE);



                _DataPermission.TABLE_NAME = "ZNAPVCDM";

                _DataPermission.AccessCondition(objCondition);



                objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);

                ZZTrace.Debug(ZFILE_NAME, "ZNAPVCDM" + objEntityContainer.Count);

                if (objEntityContainer.Count > 0)
                {
                    ZNAPVCDMEntity objEntity = (ZNAPVCDMEntity)objEntityContainer[0];

                    if (objEntity.Verified)
                    {
                        _Entity.APPV_CODE = objEntity.APPV_CODE;

                        _Entity.APPV_NAME01 = objEntity.APPV_NAME01;

                        _Entity.APPV_NAME02 = objEntity.APPV_NAME02;

                    }
                    else
                    {

                    }


                }
                else
                {
                }
            }





            ZZTrace.Debug(ZFILE_NAME, "_Entity.LOGON_ID=" + _Entity.LOGON_ID);

            if (!Util.IsNullOrEmpty(_Entity.LOGON_ID))
            {
                objRetrieveEntity = new CriteriaRetrieve(typeof(ZNUSERTMEntity));

                objRetrieveEntity.Top = 1;

                objCondition = objRetrieveEntity.NewCondition();

                objCondition.Equals("LOGON_ID", _Entity.LOGON_ID);



                _DataPermission.TABLE_NAME = "ZNUSERTM";

                _DataPermission.AccessCondition(objCondition);



                objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);

                ZZTrace.Debug(ZFILE_NAME, "ZNUSERTM" + objEntityContainer.Count);

                if (objEntityContainer.Count > 0)
                {
                    ZNUSERTMEntity objEntity = (ZNUSERTMEntity)objEntityContainer[0];

                    if (objEntity.Verified)
                    {
                        _Entity.LOGON_ID = objEntity.LOGON_ID;

                        _Entity.USER_NAME01 = objEntity.USER_NAME01;

                        _Entity.USER_NAME02 = objEntity.USER_NAME02;

                    }
                    else
                    {

                    }


                }
                else
                {
                }
            }


            // Reached only after a successful save, so Verified here means the insert went
            // through.
            _Entity.DATA_STATUS_CODE = "Verified";



            #endregion



            return _Entity;

        }



        #endregion



        #region "2400--Update"



        /// <summary>

        /// 2400--Update

        /// </summary>

        /// <param name="_Entity">The _ entity.</param>

        /// <returns></returns>

        public UID02148AE Update(UID02148AE _Entity)
        {
            // Without the UPDATE right nothing is checked or written.
            if (!_DocsPermission.AccessRight("UID02148A", ZZLOGON_ID, "UPDATE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02148A", "NotUpdateRight", ""));

                return _Entity;
            }



            _Entity.ATVT_CODE = "UPDATE";



            #region "2410--Require(可不寫WHERE清單上的欄位都要提示)"

            // Checks the raw keys before Verify trims them; the WHERE below needs both keys.
            if (_Entity.APPV_CODE == "")
            {
                _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataMiss", ""));
            }

            if (_Entity.LOGON_ID == "")
            {
                _Entity.Exceptions.Add(new LogisticException("LOGON_ID", "DataMiss", ""));
            }



            #endregion



            // Any exception from the checks above or from Verify stops the update before the row
            // is read.
            _Entity = Verify(_Entity);

            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;

            }



            #region "4100--ZNUSRAPM"





            // The row is looked up by both keys, with the update filter added for ZNUSRAPM, so a
            // row the user may not change is not found.
            objRetrieveEntity = new CriteriaRetrieve(typeof(ZNUSRAPMEntity));

            objCondition = objRetrieveEntity.NewCondition();

            objCondition.Equals("APPV_CODE", _Entity.APPV_CODE);

            objCondition.Equals("LOGON_ID", _Entity.LOGON_ID);



            _DataPermission.TABLE_NAME = "ZNUSRAPM";

            // UpdateCondition rather than AccessCondition adds the filter for changing rows, and
            // TABLE_NAME is set just before so it uses the ZNUSRAPM rules.
            _DataPermission.UpdateCondition(objCondition);



            EntityObject objEntityObject = Trans.RetrieveEntity(objRetrieveEntity);

            // No row, or a row whose Verified is false, gives DataNotFd with an empty detail;
            // neither case writes anything.
            if (objEntityObject != null)
            {
                ZNUSRAPMEntity objZNUSRAPM = (ZNUSRAPMEntity)objEntityObject;

                if (objZNUSRAPM.Verified)
                {
                    // Only the change stamp and the editable fields are set; the add stamp and
                    // security codes keep their stored values.
                    objZNUSRAPM.ZCHG_DATE = DateTime.Now;

                    objZNUSRAPM.ZCHG_USER = ZZLOGON_ID;





                    objZNUSRAPM.APPV_CODE = _Entity.APPV_CODE;



                    objZNUSRAPM.LOGON_ID = _Entity.LOGON_ID;



                    objZNUSRAPM.ACTIVE_BIT = _Entity.ACTIVE_BIT;





                    // The save comes before the name lookups, which reuse the shared query fields
                    // and change TABLE_NAME.
                    Trans.SaveChanges(objZNUSRAPM);

                    ZZTrace.Debug(ZFILE_NAME, "_Entity.APPV_CODE=" + _Entity.APPV_CODE);

                    if (!Util.IsNullOrEmpty(_Entity.APPV_CODE))
                    {
                        objRetrieveEntity = new CriteriaRetrieve(typeof(ZNAPVCDMEntity));

                        objRetrieveEntity.Top = 1;

                        objCondition = objRetrieveEntity.NewCondition();

                        objCondition.Equals("APPV_CODE", _Entity.APPV_CODE);



                        _DataPermission.TABLE_NAME = "ZNAPVCDM";

                        _DataPermission.AccessCondition(objCondition);



                        objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);

                        ZZTrace.Debug(ZFILE_NAME, "ZNAPVCDM" + objEntityContainer.Count);

                        if (objEntityContainer.Count > 0)
                        {
                            ZNAPVCDMEntity objEntity = (ZNAPVCDMEntity)objEntityContainer[0];

                            if (objEntity.Verified)
                            {
                                _Entity.APPV_CODE = objEntity.APPV_CODE;

                                _Entity.APPV_NAME01 = objEntity.APPV_NAME01;

                                _Entity.APPV_NAME02 = objEntity.APPV_NAME02;

                            }
                            else
                            {

                            }


                        }
                        else
                        {
                        }
                    }



                    ZZTrace.Debug(ZFILE_NAME, "_Entity.LOGON_ID=" + _Entity.LOGON_ID);

                    if (!Util.IsNullOrEmpty(_Entity.LOGON_ID))
                    {
                        objRetrieveEntity = new CriteriaRetrieve(typeof(ZNUSERTMEntity));

                        objRetrieveEntity.Top = 1;

                        objCondition = objRetrieveEntity.NewCondition();

                        objCondition.Equals("LOGON_ID", _Entity.LOGON_ID);



                        _DataPermission.TABLE_NAME = "ZNUSERTM";

                        _DataPermission.AccessCondition(objCondition);



                        objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);

                        ZZTrace.Debug(ZFILE_NAME, "ZNUSERTM" + objEntityContainer.Count);

                        if (objEntityContainer.Count > 0)
                        {
                            ZNUSERTMEntity objEntity = (ZNUSERTMEntity)objEntityContainer[0];

                            if (objEntity.Verified)
                            {
                                _Entity.LOGON_ID = objEntity.LOGON_ID;

                                _Entity.USER_NAME01 = objEntity.USER_NAME01;

                                _Entity.USER_NAME02 = objEntity.USER_NAME02;

                            }
                            else
                            {

                            }


                        }
                        else
                        {
                        }
                    }





                    // Stamps and security codes are copied from the updated object, so the caller
                    // sees the new change date together with the stored add data.
                    _Entity.UZADD_DATE = _Convert.ToDateTimeString(objZNUSRAPM.ZADD_DATE);
                    _Entity.UZADD_USER = objZNUSRAPM.ZADD_USER;
                    _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objZNUSRAPM.ZCHG_DATE);
                    _Entity.UZCHG_USER = objZNUSRAPM.ZCHG_USER;
                    _Entity.USECURITY_CODE1 = objZNUSRAPM.ZSECURITY_CODE1;
                    _Entity.USECURITY_CODE2 = objZNUSRAPM.ZSECURITY_CODE2;
                    _Entity.USECURITY_CODE3 = objZNUSRAPM.ZSECURITY_CODE3;
                    _Entity.USECURITY_CODE4 = objZNUSRAPM.ZSECURITY_CODE4;
                    _Entity.USECURITY_CODE5 = objZNUSRAPM.ZSECURITY_CODE5;
                    _Entity.USECURITY_CODE6 = objZNUSRAPM.ZSECURITY_CODE6;

                    _Entity.DATA_STATUS_CODE = "Verified";

                }
                else
                {
                    // The row matched but its Verified flag is false, so it is reported as not
                    // found.
                    _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataNotFd", ""));

                }

            }
            else
            {
                // No row matched both keys together with the update filter.
                _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataNotFd", ""));

            }



            #endregion



            return _Entity;

        }



        #endregion



        #region "2600--Delete"



        /// <summary>

        /// 2600--Delete

        /// </summary>

        /// <param name="_Entity">The _ entity.</param>

        /// <returns></returns>

        public UID02148AE Delete(UID02148AE _Entity)
        {
            // Without the DELETE right nothing is checked or removed.
            if (!_DocsPermission.AccessRight("UID02148A", ZZLOGON_ID, "DELETE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02148A", "NotDeleteRight", ""));

                return _Entity;
            }



            _Entity.ATVT_CODE = "DELETE";



            #region "2410--Require(可不寫WHERE清單上的欄位都要提示)"

            // Unlike Update, each missing key returns at once, so at most one DataMiss is reported
            // and Verify is not called.
            if (_Entity.APPV_CODE == "")
            {
                _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataMiss", ""));

                return _Entity;
            }

            if (_Entity.LOGON_ID == "")
            {
                _Entity.Exceptions.Add(new LogisticException("LOGON_ID", "DataMiss", ""));

                return _Entity;
            }



            #endregion



            #region "5100--ZNUSRAPM"





            // The row is found by both keys exactly as given, without trimming.
            objRetrieveEntity = new CriteriaRetrieve(typeof(ZNUSRAPMEntity));

            objCondition = objRetrieveEntity.NewCondition();

            objCondition.Equals("APPV_CODE", _Entity.APPV_CODE);

            objCondition.Equals("LOGON_ID", _Entity.LOGON_ID);



            // Adds the delete filter, so only rows the user may remove can be found and deleted.
            _DataPermission.DeleteCondition(objCondition);



            EntityObject objEntityObject = Trans.RetrieveEntity(objRetrieveEntity);

            if (objEntityObject != null)
            {

                // Deletes only a row whose Verified is true; a row that is not verified gives
                // DataNotFd and nothing is removed.
                if (objEntityObject.Verified)
                {
                    Trans.DeleteEntity(objEntityObject);

                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataNotFd", ""));

                    return _Entity;

                }

            }
            else
            {
                // No row matched, so DataNotFd is added and the entity is returned without
                // changes.
                _Entity.Exceptions.Add(new LogisticException("APPV_CODE", "DataNotFd", ""));

            }



            #endregion



            return _Entity;

        }



        #endregion



        #region "UserDefine"

        /// <summary>
        /// Entry point for user-defined actions; it returns the entity unchanged and ignores
        /// objEventArgs.
        /// </summary>
        public UID02148AE UserDefine(XEventArgs objEventArgs, UID02148AE _Entity)
        {
            return _Entity;

        }

        #endregion





    }

}
