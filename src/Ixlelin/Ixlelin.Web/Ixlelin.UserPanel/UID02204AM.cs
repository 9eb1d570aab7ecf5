/*
 * Business logic for screen code UID02204A that keeps header rows of VORHDTM keyed by VO_NO. It
 * verifies and defaults the screen entity UID02204AE, lists rows through a configured SQL query,
 * steps between records for navigation, and adds, updates and deletes rows. Initialize must run
 * after the inherited ZZLiveBlock, Trans and ZZLOGON_ID are set, because it copies them into the
 * helper objects every other method uses. Search, Retrieves, AddNew, Update and Delete first check
 * a document right, and they report problems by adding LogisticException entries to the entity's
 * Exceptions; the only throw in this class is a failed status-transition check. The query fields
 * objRetrieveEntity, objCondition and objEntityContainer are shared scratch that each method
 * overwrites.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Web.SessionState;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Dao;
using Ixlelin.Framework.Util;
using Dot.StreamObject;
using Ixlelin.Entity;

namespace Ixlelin.UserPanel
{
    //+++ ASSPROG
    public class UID02204AM : BLogic
    {
        //+++ ASSCONST
        const string ZFILE_NAME = "UID02204AM";
        const string IXLELIN_EDITION = "MIN";//+++ MMIMEN/MMIZEN

        //+++ ASSDEF
        CriteriaRetrieve objRetrieveEntity;
        /// <summary>
        /// Holds master-lookup results in Verify. It is overwritten by each lookup, so it only
        /// means something right after the RetrieveEntitys call that filled it.
        /// </summary>
        List<EntityObject> objEntityContainer;
        Condition objCondition;
        /// <summary>
        /// Supplies field defaults for Default. Its UID_CODE is fixed in the constructor and its
        /// context in Initialize, so Default relies on Initialize having run.
        /// </summary>
        ZZDefault objDefault = new ZZDefault();
        /// <summary>
        /// Row-level permission helper. Its TABLE_NAME is reassigned before use (VORHDTM in
        /// Initialize and AddNew, the master tables in Verify), and each condition it adds is built
        /// while the last assigned table is set.
        /// </summary>
        ZZDataPermission _DataPermission = new ZZDataPermission();
        ZZDocsPermission _DocsPermission = new ZZDocsPermission();
        /// <summary>
        /// Read in Retrieves for the sort direction of VO_NO navigation.
        /// </summary>
        ZZSetting _Setting = new ZZSetting();
        XConvert _Convert = new XConvert();

        //Add contructor
        public UID02204AM()
        {
            // The same code UID02204A is passed to the document-right checks and the SQL statement
            // builder below.
            objDefault.UID_CODE = "UID02204A";
        }

        //Initialize
        public void Initialize()
        {
            // Copies the inherited transaction, live block and logon ID into each helper; a helper
            // used before this call runs without them.
            objDefault.ZZLiveBlock = ZZLiveBlock;
            objDefault.Trans = Trans;
            objDefault.ZZLOGON_ID = ZZLOGON_ID;

            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans = Trans;

            _DataPermission.ZZLiveBlock = ZZLiveBlock;
            _DataPermission.Trans = Trans;
            _DataPermission.TABLE_NAME = "VORHDTM";
            _DataPermission.ZZLOGON_ID = ZZLOGON_ID;
            // Loads access rights for VORHDTM here; AddNew loads them again after Verify has
            // pointed TABLE_NAME at other tables.
            _DataPermission.DataAccessRight();

            _DocsPermission.ZZLiveBlock = ZZLiveBlock;
            _DocsPermission.Trans = Trans;

            _Setting.ZZLOGON_ID = ZZLOGON_ID;
            _Setting.Trans = Trans;
        }

        //+++ ASSVERIFY
        public UID02204AE Verify(UID02204AE _Entity)
        {
            // Trim returns a new string, so the trimmed VO_NO is written back and used by the
            // status lookup below and by callers.
            _Entity.VO_NO = _Entity.VO_NO.Trim();

            // Missing codes are collected rather than returned at once, so one call reports every
            // problem. The lookups below skip empty codes, so a missing code yields only DataMiss
            // and not DataNotFd as well.
            if (Util.IsNullOrEmpty(_Entity.COMP_CODE))
            {
                _Entity.Exceptions.Add(new LogisticException("COMP_CODE", "DataMiss"));
            }

            if (Util.IsNullOrEmpty(_Entity.ODTP_CODE))
            {
                _Entity.Exceptions.Add(new LogisticException("ODTP_CODE", "DataMiss"));
            }

            // OPTIONAL
            #region == 参照チェック（マスタ存在チェック or 下位テーブル存在チェック）==
            if (!Util.IsNullOrEmpty(_Entity.COMP_CODE))
            {
                objRetrieveEntity = new CriteriaRetrieve(typeof(ZNCOMPTMEntity));
                // Top = 1 because only existence and the stored form of the code are needed.
                objRetrieveEntity.Top = 1;
                objCondition = objRetrieveEntity.NewCondition();
                objCondition.Equals("COMP_CODE", _Entity.COMP_CODE);

                // Adds the permission condition for the company master, so a company the user may
                // not see is reported as not found.
                _DataPermission.TABLE_NAME = "ZNCOMPTM";
                _DataPermission.AccessCondition(objCondition);

                objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);
                if (objEntityContainer.Count == 0)
                {
                    _Entity.Exceptions.Add(new LogisticException("COMP_CODE", "DataNotFd", _Entity.COMP_CODE));
                }
                else
                {
                    ZNCOMPTMEntity objEntity = (ZNCOMPTMEntity)objEntityContainer[0];
                    // A returned row that is not Verified counts as missing. For a verified row,
                    // the stored COMP_CODE replaces the typed one, so later saves use the value as
                    // kept in the master.
                    if (objEntity.Verified)
                    {
                        _Entity.COMP_CODE = objEntity.COMP_CODE;
                    }
                    else
                    {
                        _Entity.Exceptions.Add(new LogisticException("COMP_CODE", "DataNotFd", _Entity.COMP_CODE));
                    }
                }
            }

            if (!Util.IsNullOrEmpty(_Entity.ODTP_CODE))
            {
                objRetrieveEntity = new CriteriaRetrieve(typeof(ZUODTPTMEntity));
                objRetrieveEntity.Top = 1;
                objCondition = objRetrieveEntity.NewCondition();
                objCondition.Equals("ODTP_CODE", _Entity.ODTP_CODE);

                // Same lookup pattern for the order-type master; TABLE_NAME stays ZUODTPTM after
                // this call.
                _DataPermission.TABLE_NAME = "ZUODTPTM";
                _DataPermission.AccessCondition(objCondition);

                objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);
                if (objEntityContainer.Count == 0)
                {
                    _Entity.Exceptions.Add(new LogisticException("ODTP_CODE", "DataNotFd", _Entity.ODTP_CODE));
                }
                else
                {
                    ZUODTPTMEntity objEntity = (ZUODTPTMEntity)objEntityContainer[0];
                    if (objEntity.Verified)
                    {
                        _Entity.ODTP_CODE = objEntity.ODTP_CODE;
                    }
                    else
                    {
                        _Entity.Exceptions.Add(new LogisticException("ODTP_CODE", "DataNotFd", _Entity.ODTP_CODE));
                    }
                }
            }
            #endregion
            #region == ステータスチェック ==
            // Status check: reads the existing header by VO_NO without a permission condition.
            // When no row exists no check is made.
            objRetrieveEntity = new CriteriaRetrieve(typeof(VORHDTMEntity));
            objCondition = objRetrieveEntity.NewCondition();
            objCondition.Equals("VO_NO", _Entity.VO_NO);
            EntityObject XEntity = Trans.RetrieveEntity(objRetrieveEntity);
            if (XEntity != null)
            {
                VORHDTMEntity objEntity = (VORHDTMEntity)XEntity;
                ZZStatusCheck objStatusCheck = new ZZStatusCheck();
                objStatusCheck.Trans = Trans;
                // Validate compares the stored ODTP_STATUS with the action in ATVT_CODE, which
                // AddNew and Update set before calling Verify. On failure it throws with the
                // checker's Caption instead of adding to Exceptions, so errors already collected
                // on the entity are not returned to the caller.
                if (!objStatusCheck.Validate("ODTP_CODE_HD", objEntity.ODTP_STATUS, _Entity.ATVT_CODE))
                {
                    throw new LogisticException("ODTP_STATUS", objStatusCheck.Caption, objEntity.ODTP_STATUS);
                }
            }
            #endregion
            return _Entity;
        }

        //+++ ASSVERIFY
        public List<UID02204AE> Verify(List<UID02204AE> _Entitys)
        {
            // Verify returns the same object it is given, so the new list holds the original
            // entities in input order, each changed in place; an empty input gives an empty list.
            List<UID02204AE> _Entitys2 = new List<UID02204AE>();
            foreach (UID02204AE _Entity in _Entitys)
            {
                _Entitys2.Add(Verify(_Entity));
            }
            return _Entitys2;
        }

        //+++ ASSDEFAULT
        public UID02204AE Default(UID02204AE _Entity)
        {
            // Each field's current value is passed to objDefault with the field name and replaced
            // by whatever it returns.
            _Entity.VO_NO = objDefault.getDefault("VO_NO", _Entity.VO_NO);//+++ MMPUHDTM,VORHDTM m_ODTP_CODE_HD
            _Entity.ODTP_STATUS = objDefault.getDefault("ODTP_STATUS", _Entity.ODTP_STATUS);//+++ MMPUHDTM,VORHDTM Draft
            _Entity.COMP_CODE = objDefault.getDefault("COMP_CODE", _Entity.COMP_CODE);//+++ MMPUHDTM,VORHDTM m_COMP_CODE
            _Entity.ODTP_CODE = objDefault.getDefault("ODTP_CODE", _Entity.ODTP_CODE);//+++ MMPUHDTM,VORHDTM m_ODTP_CODE_GLV
            _Entity.REVERSE_BIT = objDefault.getDefault("REVERSE_BIT", _Entity.REVERSE_BIT);//+++ MMSAHDTM,SORHDTM Normal
            //+++ MMINITI UID02204A
            return _Entity;
        }

        //+++ ASSDEFAULT
        public List<UID02204AE> Default(List<UID02204AE> _Entitys)
        {
            List<UID02204AE> _Entitys2 = new List<UID02204AE>();
            foreach (UID02204AE _Entity in _Entitys)
            {
                _Entitys2.Add(Default(_Entity));
            }
            return _Entitys2;
        }

        //+++ ASSSEARCH
        public UID02204AE Search(XEventArgs objEventArgs, UID02204AE _Entity)
        {
            // アクセス権限チェック
            if (!_DocsPermission.AccessRight("UID02204A", ZZLOGON_ID, "ACCESS"))
            {
                // Without the ACCESS right the entity comes back with only NotAccessRight added
                // and no Wxf set.
                _Entity.Exceptions.Add(new LogisticException("UID02204A", "NotAccessRight"));
                return _Entity;
            }

            //SQL構文の生成
            ZZSQLStatement objZZSQLStatement = new ZZSQLStatement();
            objZZSQLStatement.Trans = Trans;
            objZZSQLStatement.UID_CODE = "UID02204A";
            objZZSQLStatement.ZZLiveBlock = ZZLiveBlock;
            // Restrict gets one more than the Top later given to the row reader; with Top = 50 the
            // statement is built with 51.
            objZZSQLStatement.Restrict = objEventArgs.Top + 1;
            objZZSQLStatement.Process("QID02204A");

            // Process loaded query QID02204A. Its oZZQLite holds the statement builder and the
            // column mappings, whose order also sets how result columns are read below.
            ZZQLite objZZQLite = objZZSQLStatement.oZZQLite;

            // Adds three type/value filter pairs from the request data, T1/V1 through T3/V3, to
            // the where clause before Make produces the final SQL text.
            objZZQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);
            objZZQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);
            objZZQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);

            objZZQLite.Make();

            //SQL構文の実行
            QueryRows objRows = new QueryRows(Trans);
            objRows.CommandText = objZZQLite.SQLStatement;
            objRows.Top = objEventArgs.Top;

            objRows.Open();

            Wxf Wxf = new Wxf();
            Wxf.XDeclareStart();//+++ XDSBEGIN

            // Wxf columns are declared once, in mapping order, between XDeclareStart and
            // XDeclareFinal, before any row is added.
            for (int XCount = 0; XCount < objZZQLite.AttributeMappings.Count; XCount++)
            {
                AttributeMapping XMapping = objZZQLite.AttributeMappings[XCount];
                Wxf.XDeclare(XMapping);
            }

            Wxf.XDeclareFinal();//+++ XDSEND

            string _PK_DATA;

            ZZCOLUMN objZZCOLUMN = new ZZCOLUMN();
            objZZCOLUMN.Trans = Trans;

            while (!objRows.EOF)
            {
                // PK_DATA is reset for each row, so each row carries only its own key.
                _PK_DATA = "";

                Wxf.AddNew();//+++ DRAWADDNEW

                for (int XCount = 0; XCount < objZZQLite.AttributeMappings.Count; XCount++)
                {
                    AttributeMapping XMapping = objZZQLite.AttributeMappings[XCount];
                    // The row value is read by position, so the select list must follow the
                    // AttributeMappings order.
                    object _ColValue = objRows[XCount];

                    Wxf[XMapping.Name] = _ColValue;//+++ DRAWCOLUMNVALUE

                    // getDefault loads the metadata for this mapping's table and column, which
                    // sets the PK_COLUMN_BIT tested next.
                    objZZCOLUMN.getDefault(XMapping.TableName, XMapping.ColumnName);
                    if (objZZCOLUMN.PK_COLUMN_BIT)
                    {
                        if (_PK_DATA != "")
                        {
                            _PK_DATA += "|";
                        }
                        // Each key column adds a Base64-encoded "COLUMN=value" segment, joined by
                        // "|" with no leading separator. For key columns VO_NO = A1 and COMP_CODE
                        // = C1 the result is the encoding of "VO_NO=A1", then "|", then the
                        // encoding of "COMP_CODE=C1". A null value concatenates as empty, giving
                        // "VO_NO=".
                        _PK_DATA += ZZGeneral.Base64Encoder(XMapping.ColumnName + "=" + _ColValue);//+++ DRAWPK
                    }
                }

                Wxf.PK_DATA = _PK_DATA;//+++ DRAWPKEND
                Wxf.Update();//+++ DRAWUPDATE

                objRows.MoveNext();
            }

            objRows.Close();

            _Entity.Wxf = Wxf;

            return _Entity;
        }
        //+++ ASSRETRIEVE
        public UID02204AE Retrieves(XEventArgs objEventArgs, UID02204AE _Entity)
        {
            // アクセス権限チェック
            if (!_DocsPermission.AccessRight("UID02204A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02204A", "NotAccessRight"));
                return _Entity;
            }

            // Every branch below orders by VO_NO, and only the first row of the result is copied
            // back, so each navigation mode is expressed as a filter plus a sort direction.
            objRetrieveEntity = new CriteriaRetrieve(typeof(VORHDTMEntity));
            objRetrieveEntity.Top = objEventArgs.Top;
            objCondition = objRetrieveEntity.NewCondition();
            // FIRST, NEXT, CANCEL, LOOKUP and the default sort with this configured direction;
            // LAST and PREV sort against it.
            bool _Asc = _Setting.getBoolean("ZZOrderByAsc", "YES");

            #region == キー項目分岐 ==
            switch (objEventArgs.UDEF_CODE)
            {
                // FIRST and LAST need no filter: sorting one way or the other puts the first or
                // last allowed VO_NO at the top.
                case "FIRST":
                    objRetrieveEntity.OrderBy("VO_NO", _Asc);
                    break;
                case "LAST":
                    objRetrieveEntity.OrderBy("VO_NO", !_Asc);
                    break;
                case "NEXT":
                    // NEXT starts from P_DATA when the caller sent one, otherwise from VO_NO. It
                    // keeps the strictly-after filter and the same sort, so the first row is the
                    // immediate successor: with keys A, B, C ascending and current B, the result
                    // starts with C.
                    if (_Entity.P_DATA == "")
                    {
                        if (_Asc)
                        {
                            objCondition.GreaterThan("VO_NO", _Entity.VO_NO);
                        }
                        else
                        {
                            objCondition.LessThan("VO_NO", _Entity.VO_NO);
                        }
                    }
                    else
                    {
                        if (_Asc)
                        {
                            objCondition.GreaterThan("VO_NO", _Entity.P_DATA);
                        }
                        else
                        {
                            objCondition.LessThan("VO_NO", _Entity.P_DATA);
                        }
                    }
                    objRetrieveEntity.OrderBy("VO_NO", _Asc);
                    break;
                // PREV filters strictly before the current VO_NO and reverses the sort, so the
                // nearest predecessor comes first: with A, B, C ascending and current B, the
                // condition is < B sorted descending, giving A.
                case "PREV":
                    if (_Asc)
                    {
                        objCondition.LessThan("VO_NO", _Entity.VO_NO);
                    }
                    else
                    {
                        objCondition.GreaterThan("VO_NO", _Entity.VO_NO);
                    }
                    objRetrieveEntity.OrderBy("VO_NO", !_Asc);
                    break;
                case "CANCEL":
                    objRetrieveEntity.OrderBy("VO_NO", _Asc);
                    break;
                case "LOOKUP":
                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);
                    // LOOKUP takes semicolon-separated column names and one lookup value from the
                    // request data.
                    string _LOOKUP_COLUMN_NAME = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
                    string _LOOKUP_DATA = objEventArgs.Data["LOOKUP_DATA"];
                    _LOOKUP_COLUMN_NAME += ";";
                    string[] _LOOKUP_COLUMN_NAMES = _LOOKUP_COLUMN_NAME.Split(new char[] { ';' });
                    for (int i = 0; i < _LOOKUP_COLUMN_NAMES.Length; i++)
                    {
                        string _COLUMN_NAME = _LOOKUP_COLUMN_NAMES[i];
                        // With more than one request data entry, each column's expression goes
                        // into its own sub-condition from NewCondition; otherwise it is added
                        // straight to the main condition.
                        if (objEventArgs.Data.Count > 1)
                        {
                            Condition objCondition2 = objCondition.NewCondition();
                            objCondition2.Expression(_COLUMN_NAME, _LOOKUP_DATA);
                        }
                        else
                        {
                            objCondition.Expression(_COLUMN_NAME, _LOOKUP_DATA);
                        }
                    }
                    objRetrieveEntity.OrderBy("VO_NO", _Asc);
                    break;
                // ACTIVETAB and the default branch match the exact VO_NO when one is given. With
                // an empty VO_NO there is no filter, and the first row in the configured order is
                // returned.
                case "ACTIVETAB":
                    if (_Entity.VO_NO != "")
                    {
                        objCondition.Equals("VO_NO", _Entity.VO_NO);
                    }
                    objRetrieveEntity.OrderBy("VO_NO", _Asc);
                    break;
                default:
                    if (_Entity.VO_NO != "")
                    {
                        objCondition.Equals("VO_NO", _Entity.VO_NO);
                    }
                    objRetrieveEntity.OrderBy("VO_NO", _Asc);
                    break;
            }
            #endregion
            // Applies the read permission after the switch, so it restricts every navigation mode.
            _DataPermission.AccessCondition(objCondition);

            List<VORHDTMEntity> objEntityContainer2 = Trans.RetrieveEntitys<VORHDTMEntity>(objRetrieveEntity);
            ZZTrace.Debug(ZFILE_NAME, "...123456...[" + objEntityContainer2.Count);
            #region == GUI処理 ==
            // Empty results are reported per mode: NEXT past the end gives DataEOF, PREV before
            // the start gives DataBOF, and FIRST or LAST with no rows gives DataBlank. Each
            // returns the entity with its fields unchanged.
            if ((objEntityContainer2.Count == 0) && (objEventArgs.UDEF_CODE == "NEXT"))
            {
                _Entity.Exceptions.Add(new LogisticException("VO_NO", "DataEOF", "DataEOF"));
                return _Entity;
            }
            if ((objEntityContainer2.Count == 0) && (objEventArgs.UDEF_CODE == "PREV"))
            {
                _Entity.Exceptions.Add(new LogisticException("VO_NO", "DataBOF", "DataBOF"));
                return _Entity;
            }
            if ((objEntityContainer2.Count == 0) && ((objEventArgs.UDEF_CODE == "FIRST") || (objEventArgs.UDEF_CODE == "LAST")))
            {
                _Entity.Exceptions.Add(new LogisticException("VO_NO", "DataBlank", "DataBlank"));
                return _Entity;
            }
            // LOOKUP and ACTIVETAB with no match return the entity as given, with no exception and
            // no DATA_STATUS_CODE change.
            if ((objEntityContainer2.Count == 0) && (objEventArgs.UDEF_CODE == "LOOKUP"))
            {
                // N/A
            }
            else if ((objEntityContainer2.Count == 0) && (objEventArgs.UDEF_CODE == "ACTIVETAB"))
            {
                // N/A
            }
            else if (objEntityContainer2.Count == 0)
            {
                // For CANCEL and the default mode with no match the entity keeps its values;
                // CANCEL alone still marks it Verified.
                if (objEventArgs.UDEF_CODE == "CANCEL")
                {
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
            }
            else
            {
                // Only the first row is used; any further rows are ignored.
                VORHDTMEntity objEntity2 = objEntityContainer2[0];
                ZZTrace.IXLELIN_DEBUG_LOG = true;
                _Entity.VO_NO = objEntity2.VO_NO;
                _Entity.ODTP_STATUS = objEntity2.ODTP_STATUS;
                _Entity.COMP_CODE = objEntity2.COMP_CODE;
                _Entity.ODTP_CODE = objEntity2.ODTP_CODE;
                _Entity.REVERSE_BIT = objEntity2.REVERSE_BIT;

                // Audit dates are converted to strings for the screen; the user and security
                // fields are copied as stored.
                _Entity.UZADD_DATE = _Convert.ToDateTimeString(objEntity2.ZADD_DATE);//+++ XSYS_DATE
                _Entity.UZADD_USER = objEntity2.ZADD_USER;//+++ XSYS_USER
                _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objEntity2.ZCHG_DATE);//+++ XSYS_DATE
                _Entity.UZCHG_USER = objEntity2.ZCHG_USER;//+++ XSYS_USER
                _Entity.USECURITY_CODE1 = objEntity2.ZSECURITY_CODE1;//+++ XSYS_HEADER
                _Entity.USECURITY_CODE2 = objEntity2.ZSECURITY_CODE2;//+++ XSYS_HEADER
                _Entity.USECURITY_CODE3 = objEntity2.ZSECURITY_CODE3;//+++ XSYS_HEADER
                _Entity.USECURITY_CODE4 = objEntity2.ZSECURITY_CODE4;//+++ XSYS_HEADER
                _Entity.USECURITY_CODE5 = objEntity2.ZSECURITY_CODE5;//+++ XSYS_HEADER
                _Entity.USECURITY_CODE6 = objEntity2.ZSECURITY_CODE6;//+++ XSYS_HEADER
                _Entity.USECURITY_RIGHT = objEntity2.ZSECURITY_RIGHT;//+++ XSYS_HEADER

                // Verified marks that the entity now mirrors a stored row.
                _Entity.DATA_STATUS_CODE = "Verified";
                //+++ REFERENCE
            }
            #endregion
            return _Entity;
        }

        //+++ ASSADDNEW
        public UID02204AE AddNew(UID02204AE _Entity)
        {
            //アクセス権限チェック
            if (!_DocsPermission.AccessRight("UID02204A", ZZLOGON_ID, "ADDNEW"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02204A", "NotAddnewRight"));
                return _Entity;
            }

            // ATVT_CODE must be set before Verify, whose status check validates this action.
            // Verify's lookup uses the VO_NO sent in, before a new number is assigned below.
            _Entity.ATVT_CODE = "ADDNEW";

            _Entity = Verify(_Entity);
            // Any exception from Verify, including the required-field and master checks, stops the
            // add before a number is drawn.
            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;
            }

            VORHDTMEntity objEntity = new VORHDTMEntity();

            #region == 採番処理 ==

            // The new VO_NO comes from ZZHDKeyLib for this company and order type with class GLV,
            // and overwrites any VO_NO the caller sent.
            ZZHDKeyLib objZZHDKeyLib = new ZZHDKeyLib();//+++ COM_HEADADD
            objZZHDKeyLib.Trans = Trans;//+++ COM_HEADADD
            objZZHDKeyLib.COMP_CODE = _Entity.COMP_CODE;//+++ COM_HEADADD
            objZZHDKeyLib.ODTP_CODE = _Entity.ODTP_CODE;//+++ COM_HEADADD
            objZZHDKeyLib.ODTP_CLASS_CODE = "GLV";//+++ COM_HEADADD
            objZZHDKeyLib.Process();//+++ COM_HEADADD
            _Entity.VO_NO = objZZHDKeyLib.ORD_NO;//+++ COM_HEADADD
            objEntity.VO_NO = _Entity.VO_NO;//+++ COM_HEADADD

            //+++ MMNNSTOCK
            #endregion

            #region == 存在チェック ==

            Trans.RetrieveEntity(objEntity);
            // RetrieveEntity fills objEntity by its key. If Verified is set afterwards, a row with
            // the generated number already exists, so the add stops with DataExist instead of
            // overwriting it.
            if (objEntity.Verified)
            {
                _Entity.Exceptions.Add(new LogisticException("VO_NO", "DataExist", _Entity.VO_NO));
                return _Entity;
            }

            #endregion

            #region == COMMON COLUMN SET ==

            //アイテム追加情報設定
            objEntity.ZADD_DATE = DateTime.Now;//+++ XSYS_DATE
            // Creation date and user are stamped here; the change date and user are not assigned
            // on a new row.
            objEntity.ZADD_USER = ZZLOGON_ID;//+++ XSYS_USER

            // TABLE_NAME is set back to VORHDTM and the rights are loaded again, because Verify
            // left it on a master table. The security codes and right below are taken from these
            // rights.
            _DataPermission.TABLE_NAME = "VORHDTM";
            _DataPermission.DataAccessRight();//+++ XSYS_HEADER

            objEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1"); //+++ XSYS_HEADER
            objEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2"); //+++ XSYS_HEADER
            objEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3"); //+++ XSYS_HEADER
            objEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4"); //+++ XSYS_HEADER
            objEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5"); //+++ XSYS_HEADER
            objEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6"); //+++ XSYS_HEADER
            objEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT"); //+++ XSYS_HEADER

            _Entity.UZADD_DATE = _Convert.ToDateTimeString(objEntity.ZADD_DATE);//+++ XSYS_DATE
            _Entity.UZADD_USER = objEntity.ZADD_USER;//+++ XSYS_USER
            _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objEntity.ZCHG_DATE);//+++ XSYS_DATE
            _Entity.UZCHG_USER = objEntity.ZCHG_USER;//+++ XSYS_USER
            _Entity.USECURITY_CODE1 = objEntity.ZSECURITY_CODE1;//+++ XSYS_HEADER
            _Entity.USECURITY_CODE2 = objEntity.ZSECURITY_CODE2;//+++ XSYS_HEADER
            _Entity.USECURITY_CODE3 = objEntity.ZSECURITY_CODE3;//+++ XSYS_HEADER
            _Entity.USECURITY_CODE4 = objEntity.ZSECURITY_CODE4;//+++ XSYS_HEADER
            _Entity.USECURITY_CODE5 = objEntity.ZSECURITY_CODE5;//+++ XSYS_HEADER
            _Entity.USECURITY_CODE6 = objEntity.ZSECURITY_CODE6;//+++ XSYS_HEADER
            _Entity.USECURITY_RIGHT = objEntity.ZSECURITY_RIGHT;//+++ XSYS_HEADER

            #endregion
            //+++ ADDCOLUMN
            objEntity.VO_NO = _Entity.VO_NO;
            objEntity.ODTP_STATUS = _Entity.ODTP_STATUS;
            objEntity.COMP_CODE = _Entity.COMP_CODE;
            objEntity.ODTP_CODE = _Entity.ODTP_CODE;
            objEntity.REVERSE_BIT = _Entity.REVERSE_BIT;


            // The status is forced to Draft after the caller's value was copied, so a new header
            // is saved as Draft whatever status was sent.
            _Entity.ODTP_STATUS = "Draft";
            #region == ステータスチェック ==

            objEntity.ODTP_STATUS = _Entity.ODTP_STATUS;

            #endregion

            #region == SaveChanges == 

            // Nothing is written until every check above has passed. After the save, the entity is
            // marked Verified and returned with the generated VO_NO.
            Trans.SaveChanges(objEntity);

            _Entity.DATA_STATUS_CODE = "Verified";//+++ DATA_STATUS_CODE

            #endregion
            //+++ MMFIUPDATE

            //+++ MMUNSTOCK

            return _Entity;
        }

        //+++ ASSUPDATE
        public UID02204AE Update(UID02204AE _Entity)
        {
            // アクセス権限チェック
            if (!_DocsPermission.AccessRight("UID02204A", ZZLOGON_ID, "UPDATE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02204A", "NotUpdateRight"));
                return _Entity;
            }

            // ATVT_CODE is set to UPDATE before Verify, so its status check validates an update of
            // the stored row.
            _Entity.ATVT_CODE = "UPDATE";
            //+++ MMIMPORTANT
            if (_Entity.VO_NO == "")
            {
                // A missing VO_NO is recorded but Verify still runs, so the caller sees it
                // together with any other field errors.
                _Entity.Exceptions.Add(new LogisticException("VO_NO", "DataMiss"));
            }
            //+++ MMIMPORTANT
            _Entity = Verify(_Entity);
            // Returns before any read if Verify reported anything.
            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;
            }

            objRetrieveEntity = new CriteriaRetrieve(typeof(VORHDTMEntity));
            objCondition = objRetrieveEntity.NewCondition();

            objCondition.Equals("VO_NO", _Entity.VO_NO);
            // UpdateCondition adds the user's update permission, so a row the user may not change
            // is reported as DataNotFd, the same as a missing row.
            _DataPermission.UpdateCondition(objCondition);

            EntityObject XEntity = Trans.RetrieveEntity(objRetrieveEntity);
            if (XEntity != null)
            {
                VORHDTMEntity objEntity = (VORHDTMEntity)XEntity;
                // Only a verified row is changed. Unlike AddNew, the caller's ODTP_STATUS is
                // written as sent, while creation date, user and security codes keep their stored
                // values.
                if (objEntity.Verified)
                {
                    #region == COMMON COLUMN SET ==

                    //アイテム追加情報設定
                    objEntity.ZCHG_DATE = DateTime.Now;//+++ XSYS_DATE
                    objEntity.ZCHG_USER = ZZLOGON_ID;//+++ XSYS_USER

                    #endregion
                    //+++ UPDATECOLUMN
                    objEntity.VO_NO = _Entity.VO_NO;
                    objEntity.ODTP_STATUS = _Entity.ODTP_STATUS;
                    objEntity.COMP_CODE = _Entity.COMP_CODE;
                    objEntity.ODTP_CODE = _Entity.ODTP_CODE;
                    objEntity.REVERSE_BIT = _Entity.REVERSE_BIT;

                    //+++ MMIMPORTANT
                    Trans.SaveChanges(objEntity);
                    #region == COMMON COLUMN GET ==
                    // Copies the saved audit and security values back, so the screen shows the
                    // stored creation data and the new change stamp.
                    _Entity.UZADD_DATE = _Convert.ToDateTimeString(objEntity.ZADD_DATE);//+++ XSYS_DATE
                    _Entity.UZADD_USER = objEntity.ZADD_USER;//+++ XSYS_USER
                    _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objEntity.ZCHG_DATE);//+++ XSYS_DATE
                    _Entity.UZCHG_USER = objEntity.ZCHG_USER;//+++ XSYS_USER
                    _Entity.USECURITY_CODE1 = objEntity.ZSECURITY_CODE1;//+++ XSYS_HEADER
                    _Entity.USECURITY_CODE2 = objEntity.ZSECURITY_CODE2;//+++ XSYS_HEADER
                    _Entity.USECURITY_CODE3 = objEntity.ZSECURITY_CODE3;//+++ XSYS_HEADER
                    _Entity.USECURITY_CODE4 = objEntity.ZSECURITY_CODE4;//+++ XSYS_HEADER
                    _Entity.USECURITY_CODE5 = objEntity.ZSECURITY_CODE5;//+++ XSYS_HEADER
                    _Entity.USECURITY_CODE6 = objEntity.ZSECURITY_CODE6;//+++ XSYS_HEADER
                    _Entity.USECURITY_RIGHT = objEntity.ZSECURITY_RIGHT;//+++ XSYS_HEADER

                    #endregion

                    _Entity.DATA_STATUS_CODE = "Verified";//+++ DATA_STATUS_CODE
                    //+++ ASSFINAL
                    //+++ MMFIUPDATE
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("VO_NO", "DataNotFd"));
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("VO_NO", "DataNotFd"));
            }
            return _Entity;
        }

        //+++ ASSDELETE
        public UID02204AE Delete(UID02204AE _Entity)
        {
            // アクセス権限チェック
            if (!_DocsPermission.AccessRight("UID02204A", ZZLOGON_ID, "DELETE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02204A", "NotDeleteRight"));
                return _Entity;
            }

            _Entity.ATVT_CODE = "DELETE";
            // Unlike Update, a missing VO_NO returns at once without any lookup.
            if (_Entity.VO_NO == "")
            {
                _Entity.Exceptions.Add(new LogisticException("VO_NO", "DataMiss"));
                return _Entity;
            }

            #region == ステータスチェック ==

            // Status check for DELETE reads the row without a permission condition and throws when
            // the stored status does not allow deletion; a missing row skips the check.
            objRetrieveEntity = new CriteriaRetrieve(typeof(VORHDTMEntity));
            objCondition = objRetrieveEntity.NewCondition();
            objCondition.Equals("VO_NO", _Entity.VO_NO);
            EntityObject XEntity2 = Trans.RetrieveEntity(objRetrieveEntity);
            if (XEntity2 != null)
            {
                VORHDTMEntity objEntity = (VORHDTMEntity)XEntity2;
                ZZStatusCheck objStatusCheck = new ZZStatusCheck();
                objStatusCheck.Trans = Trans;
                if (!objStatusCheck.Validate("ODTP_CODE_HD", objEntity.ODTP_STATUS, _Entity.ATVT_CODE))
                {
                    throw new LogisticException("ODTP_STATUS", objStatusCheck.Caption, objEntity.ODTP_STATUS);
                }
            }

            #endregion
            //+++ MMFIDELETE
            objRetrieveEntity = new CriteriaRetrieve(typeof(VORHDTMEntity));
            objCondition = objRetrieveEntity.NewCondition();
            objCondition.Equals("VO_NO", _Entity.VO_NO);

            // The second read adds the delete permission, so a row outside the user's delete
            // rights is reported as DataNotFd even after passing the status check.
            _DataPermission.DeleteCondition(objCondition);

            EntityObject XEntity = Trans.RetrieveEntity(objRetrieveEntity);
            if (XEntity != null)
            {
                if (XEntity.Verified)
                {
                    // On success the entity is returned with no exception added and
                    // DATA_STATUS_CODE left as it was.
                    Trans.DeleteEntity(XEntity);
                    //+++ MMIZDELETE
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("VO_NO", "DataNotFd"));
                    return _Entity;
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("VO_NO", "DataNotFd"));
            }
            return _Entity;
        }
        //+++ ASSFUNC
        public UID02204AE UserDefine(XEventArgs objEventArgs, UID02204AE _Entity)
        {
            //+++ ASSFUNC
            return _Entity;
        }

    }
}
