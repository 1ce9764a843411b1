/*
 * Integration tests for the user approval code screen. Each test posts form fields through a
 * ScreenHost, reads the returned HTML with regular expressions, and checks the ZNUSRAPM table
 * through SQL run on the host, whose rows come back as column values joined by '|'. ScreenTests
 * holds the posting and parsing helpers, and its constructor resets the host before every test.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Xunit;

namespace Ixlelin.UserPanel.Tests
{
    /// <summary>Posting events to the screen and reading its page back.</summary>
    public abstract class ScreenTests
    {
        /// <summary>
        /// Code and Logon end in '=' so that appending a value forms a posted field. UserName has
        /// no '=' because it only serves as a field name for Value.
        /// </summary>
        protected const string Code = "Txt_ZNUSRAPM_APPV_CODE=";
        protected const string Logon = "Txt_ZNUSRAPM_LOGON_ID=";
        protected const string UserName = "Txt_VARIABLE_USER_NAME01";
        protected ScreenHost _Host;

        protected ScreenTests(ScreenHost host)
        {
            // xUnit creates a new instance for every test method, so Reset runs before each one.
            _Host = host;
            _Host.Reset();
        }

        /// <summary>The page for these fields, its entities decoded.</summary>
        protected string Post(params string[] fields)
        {
            return HttpUtility.HtmlDecode(_Host.Post(fields));
        }

        protected string Event(string args, string status, params string[] fields)
        {
            // The event args and status go first. Event("RETRIEVE:NEXT", "VIEW", Code + "A1")
            // posts "ZZEventArgs=RETRIEVE:NEXT", "ZZEventStatus=VIEW" and
            // "Txt_ZNUSRAPM_APPV_CODE=A1".
            List<string> all = new List<string> { "ZZEventArgs=" + args, "ZZEventStatus=" + status };
            all.AddRange(fields);
            return Post(all.ToArray());
        }

        /// <summary>
        /// Saves the pair from the given view status. block chooses the posted ZZLiveBlock, which
        /// is "DEMO" unless a rights test passes another.
        /// </summary>
        protected string Save(string view, string appv, string logon, bool active, string block = "DEMO")
        {
            List<string> fields = new List<string> { "ZZVIEW_STATUS_CODE=" + view, "IsPostBack=1", "ZZLiveBlock=" + block, Code + appv, Logon + logon };
            if (active)
            {
                // An unticked checkbox posts nothing.
                fields.Add("Txt_ZNUSRAPM_ACTIVE_BIT=True");
            }
            return Event("SAVE", "VIEW", fields.ToArray());
        }

        protected static string Value(string html, string name)
        {
            // The name attribute must come before value in the same tag, and the captured value
            // stops at the next quote. A missing field fails the test instead of returning "".
            Match input = Regex.Match(html, "name=\"" + Regex.Escape(name) + "\"[^>]*? value=\"([^\"]*)\"");
            Assert.True(input.Success, name + " is not in the page");
            return input.Groups[1].Value;
        }

        /// <summary>The text of the page's exception list, "" when there is none.</summary>
        protected static string Errors(string html)
        {
            // Without RegexOptions.Singleline the list must sit on one line. An unmatched pattern
            // gives a Groups[1] of "", which is how "no errors" is asserted.
            return Regex.Match(html, "<ul class=\"ZZExceptions\">(.*?)</ul>").Groups[1].Value;
        }

        /// <summary>The PK_DATA of the grid's rows, or only of the row marked current.</summary>
        protected static List<string> Grid(string html, bool current)
        {
            List<string> rows = new List<string>();
            // The captured key is the third argument of the row's RETRIEVE:PICKUP call. With
            // current set, only rows whose tag mentions ZZPointer count.
            foreach (Match row in Regex.Matches(html, "<tr [^>]*'RETRIEVE:PICKUP','VIEW','([^']*)'[^>]*>"))
            {
                if (!current || row.Value.Contains("ZZPointer"))
                {
                    rows.Add(row.Groups[1].Value);
                }
            }
            return rows;
        }

        protected static string Pk(string appv, string logon)
        {
            // Builds keys in the same shape as the grid's: each key part is passed as NAME=value
            // through ZZGeneral.Base64Encoder, and the parts are joined by '|'. Pk("A1", "u2")
            // stands for APPV_CODE A1 with LOGON_ID u2.
            return ZZGeneral.Base64Encoder("APPV_CODE=" + appv) + "|" + ZZGeneral.Base64Encoder("LOGON_ID=" + logon);
        }
    }

    /// <summary>
    /// xUnit runs the test classes of one collection one after another, so tests sharing the host
    /// never interleave.
    /// </summary>
    [Collection("screen")]
    public class JobTests : ScreenTests
    {
        /// <summary>
        /// A fixed order keeps whole-table comparisons stable; "A1|u1|1" reads as APPV_CODE,
        /// LOGON_ID and ACTIVE_BIT.
        /// </summary>
        private const string Table = "SELECT APPV_CODE, LOGON_ID, ACTIVE_BIT FROM ZNUSRAPM ORDER BY APPV_CODE, LOGON_ID";

        public JobTests(ScreenHost host) : base(host)
        {
        }

        [Fact]
        public void OpeningShowsCaptionsToolbarAndTheParentsAssignments()
        {
            // Posting no fields opens the screen fresh.
            string html = Post();
            string[] labels =
            {
                "ZNUSRAPM_APPV_CODE=Approval code", "VARIABLE_APPV_NAME01=Approval name", "VARIABLE_APPV_NAME02=Description",
                "ZNUSRAPM_LOGON_ID=Logon ID", "VARIABLE_USER_NAME01=User name", "VARIABLE_USER_NAME02=Short name", "ZNUSRAPM_ACTIVE_BIT=Active"
            };
            foreach (string label in labels)
            {
                string[] pair = label.Split('=');
                Assert.Contains("<label for=\"Txt_" + pair[0] + "\">" + pair[1], html);
            }
            // Takes only the first toolbar div, which must hold no nested div and sit on one line.
            string toolbar = Regex.Match(html, "<div class=\"ZZToolBar\">(.*?)</div>").Groups[1].Value;
            List<string> buttons = new List<string>();
            foreach (Match button in Regex.Matches(toolbar, ">([^<]+)</button>"))
            {
                buttons.Add(button.Groups[1].Value);
            }
            // Edit and Delete need a loaded (Verified) record.
            Assert.Equal(new[] { "First", "Previous", "Next", "Last", "Add", "Save", "Cancel" }, buttons);
            // Only approval code A1's pairs are listed, so the A2 row must not appear anywhere on
            // the page.
            Assert.Equal(new[] { Pk("A1", "u1"), Pk("A1", "u2") }, Grid(html, false));
            Assert.DoesNotContain(Pk("A2", "u1"), html);
        }

        [Fact]
        public void BrowsingMovesWithinTheCodeAndAnswersPastTheEnds()
        {
            // FIRST and LAST need no key, while NEXT and PREV post the current key to move from.
            string first = Event("RETRIEVE:FIRST", "VIEW");
            Assert.Equal("u1", Value(first, "Txt_ZNUSRAPM_LOGON_ID"));
            Assert.Equal(new[] { Pk("A1", "u1") }, Grid(first, true));
            string next = Event("RETRIEVE:NEXT", "VIEW", Code + "A1", Logon + "u1");
            Assert.Equal("u2", Value(next, "Txt_ZNUSRAPM_LOGON_ID"));
            Assert.Equal("Bob Lee", Value(next, UserName));
            Assert.Equal("u1", Value(Event("RETRIEVE:PREV", "VIEW", Code + "A1", Logon + "u2"), "Txt_ZNUSRAPM_LOGON_ID"));
            Assert.Equal("u2", Value(Event("RETRIEVE:LAST", "VIEW"), "Txt_ZNUSRAPM_LOGON_ID"));
            // Moving past either end reports an error instead of a row.
            Assert.Contains("Approval code: No next record", Errors(Event("RETRIEVE:NEXT", "VIEW", Code + "A1", Logon + "u2")));
            Assert.Contains("Approval code: No previous record", Errors(Event("RETRIEVE:PREV", "VIEW", Code + "A1", Logon + "u1")));
            // With the table empty, even FIRST finds nothing.
            _Host.Exec("DELETE FROM ZNUSRAPM");
            Assert.Contains("Approval code: No records", Errors(Event("RETRIEVE:FIRST", "VIEW")));
        }

        [Fact]
        public void LookupFindsByOneColumnAndByAnyColumn()
        {
            // Quick_Field names one column in the form TABLE.COLUMN.
            string one = Event("RETRIEVE:LOOKUP", "VIEW", "Txt_Quick_Search=u2", "Txt_Quick_Field=ZNUSRAPM.LOGON_ID");
            Assert.Equal("u2", Value(one, "Txt_ZNUSRAPM_LOGON_ID"));
            Assert.Equal(new[] { Pk("A1", "u2") }, Grid(one, false));
            // No column posted: any column, and "U2" is only in a LOGON_ID.
            string any = Event("RETRIEVE:LOOKUP", "VIEW", "Txt_Quick_Search=U2");
            Assert.Equal("u2", Value(any, "Txt_ZNUSRAPM_LOGON_ID"));
            Assert.Equal(new[] { Pk("A1", "u2") }, Grid(any, false));
        }

        [Fact]
        public void PickingAGridRowShowsThatRow()
        {
            string html = Event("RETRIEVE:PICKUP", "VIEW", "ZZEventOpts=" + Pk("A1", "u2"));
            Assert.Equal("u2", Value(html, "Txt_ZNUSRAPM_LOGON_ID"));
            Assert.Equal("Bob Lee", Value(html, UserName));
            Assert.Equal("Purchasing", Value(html, "Txt_VARIABLE_APPV_NAME01"));
            Assert.Equal(new[] { Pk("A1", "u2") }, Grid(html, true));
        }

        [Fact]
        public void ReturningToTheTabRestoresTheLookup()
        {
            string lookup = Event("RETRIEVE:LOOKUP", "VIEW", "Txt_Quick_Search=u2", "Txt_Quick_Field=ZNUSRAPM.LOGON_ID");
            // The panel's hidden lookup and column fields from the earlier page are posted back,
            // and the tab must rebuild the same search from them.
            string html = Event("RETRIEVE:ACTIVETAB", "VIEW",
                "ZZPanels:UID02148A:lookup=" + Value(lookup, "ZZPanels:UID02148A:lookup"),
                "ZZPanels:UID02148A:column=" + Value(lookup, "ZZPanels:UID02148A:column"));
            Assert.Equal("u2", Value(html, "Txt_Quick_Search"));
            Assert.Equal("ZNUSRAPM.LOGON_ID", Value(html, "Txt_Quick_Field"));
            Assert.Equal(new[] { Pk("A1", "u2") }, Grid(html, false));
        }

        [Fact]
        public void DefaultFillsApprovalNamesAndTheActiveDefault()
        {
            // The posted view is VIEW while the event status is ADDNEW. The page comes back in
            // ADDNEW with fields filled from approval code A1.
            string html = Event("DEFAULT", "ADDNEW", "ZZVIEW_STATUS_CODE=VIEW", Code + "A1");
            Assert.Equal("Purchasing", Value(html, "Txt_VARIABLE_APPV_NAME01"));
            Assert.Equal("Purchase orders", Value(html, "Txt_VARIABLE_APPV_NAME02"));
            Assert.Matches("<input type=\"checkbox\"[^>]*id=\"Txt_ZNUSRAPM_ACTIVE_BIT\"[^>]*checked", html);
            Assert.Equal("ADDNEW", Value(html, "ZZVIEW_STATUS_CODE"));
        }

        [Fact]
        public void AddingStoresANewPairAndRefusesBadOnes()
        {
            string added = Save("ADDNEW", "A1", "u3", true);
            Assert.Equal("", Errors(added));
            Assert.Equal("VIEW", Value(added, "ZZVIEW_STATUS_CODE"));
            // Expected row: ACTIVE_BIT 1, ZADD_USER admin, a 1 because ZADD_DATE is not empty,
            // then the stored ZSECURITY_CODE1, ZSECURITY_CODE2 and ZSECURITY_RIGHT.
            Assert.Equal(new[] { "1|admin|1|HQ||50" }, _Host.Rows(
                "SELECT ACTIVE_BIT, ZADD_USER, ZADD_DATE <> '', ZSECURITY_CODE1, ZSECURITY_CODE2, ZSECURITY_RIGHT FROM ZNUSRAPM WHERE APPV_CODE = 'A1' AND LOGON_ID = 'u3'"));
            // A refused add keeps the view in ADDNEW.
            string missing = Save("ADDNEW", "A1", "", true);
            Assert.Contains("Logon ID: is required", Errors(missing));
            Assert.Equal("ADDNEW", Value(missing, "ZZVIEW_STATUS_CODE"));
            Assert.Contains("Approval code: was not found A9", Errors(Save("ADDNEW", "A9", "u2", true)));
            // The pair A1/u1 is already stored.
            Assert.Contains("Approval code: already exists", Errors(Save("ADDNEW", "A1", "u1", false)));
            // Only u3 was added; the three refused saves left the table as it was.
            Assert.Equal(new[] { "A1|u1|1", "A1|u2|1", "A1|u3|1", "A2|u1|0" }, _Host.Rows(Table));
        }

        [Fact]
        public void UpdatingStoresActiveAndRefusesAMissingPair()
        {
            // Active is not ticked, so the save stores 0.
            Assert.Equal("", Errors(Save("UPDATE", "A1", "u1", false)));
            Assert.Equal(new[] { "0|admin" }, _Host.Rows("SELECT ACTIVE_BIT, ZCHG_USER FROM ZNUSRAPM WHERE APPV_CODE = 'A1' AND LOGON_ID = 'u1'"));
            // Updating a pair that is not stored fails without inserting it.
            Assert.Contains("Approval code: was not found", Errors(Save("UPDATE", "A1", "u3", true)));
            Assert.Equal(new[] { "A1|u1|0", "A1|u2|1", "A2|u1|0" }, _Host.Rows(Table));
            // A row above the user's security right on ZNUSRAPM is not found either.
            _Host.Exec("INSERT INTO ZNUSRAPM (APPV_CODE, LOGON_ID, ACTIVE_BIT, ZSECURITY_RIGHT) VALUES ('A1', 'u3', 1, 51)");
            Assert.Contains("Approval code: was not found", Errors(Save("UPDATE", "A1", "u3", false)));
            // The refused update left ACTIVE_BIT at 1.
            Assert.Equal(new[] { "1" }, _Host.Rows("SELECT ACTIVE_BIT FROM ZNUSRAPM WHERE LOGON_ID = 'u3'"));
        }

        [Fact]
        public void DeletingRemovesOnlyThatRow()
        {
            string html = Event("DELETE", "VIEW", "ZZVIEW_STATUS_CODE=VIEW", Code + "A1", Logon + "u1");
            Assert.Equal("", Errors(html));
            Assert.Equal(new[] { "A1|u2|1", "A2|u1|0" }, _Host.Rows(Table));
            // After the delete, the page shows the remaining row A1/u2 and marks it current.
            Assert.Equal("u2", Value(html, "Txt_ZNUSRAPM_LOGON_ID"));
            Assert.Equal(new[] { Pk("A1", "u2") }, Grid(html, true));
        }

        [Fact]
        public void UserDefinedActionMovesTheViewAndChangesNoRow()
        {
            // The whole table, every column, is compared before and after the event.
            List<string> before = _Host.Rows("SELECT * FROM ZNUSRAPM ORDER BY APPV_CODE, LOGON_ID");
            string html = Event("USERDEF:approve:X1", "UPDATE", "ZZVIEW_STATUS_CODE=VIEW", Code + "A1", Logon + "u1");
            Assert.Equal("", Errors(html));
            // The view moves to the event's status, UPDATE.
            Assert.Equal("UPDATE", Value(html, "ZZVIEW_STATUS_CODE"));
            Assert.Equal(before, _Host.Rows("SELECT * FROM ZNUSRAPM ORDER BY APPV_CODE, LOGON_ID"));
        }

        [Fact]
        public void RightsGuardAccessAddingAndTheSecurityBlock()
        {
            // Adds a GUEST block for logon u3, which the following events post as their
            // ZZLiveBlock.
            _Host.Exec("INSERT INTO ZZLIVEBLK VALUES ('GUEST', 'u3', 'en')");
            Assert.Contains("User approval codes: No access right", Errors(Event("RETRIEVE:FIRST", "VIEW", "ZZLiveBlock=GUEST")));
            Assert.Contains("User approval codes: No right to add", Errors(Save("ADDNEW", "A1", "u3", true, "GUEST")));
            // The refused add left the three seeded rows.
            Assert.Equal(3, _Host.Rows(Table).Count);
            Assert.Contains(">Security code 1<", Post());
            // Without the SECURITY_CODE right, the security fields and the "Added by" audit text
            // both disappear.
            _Host.Exec("DELETE FROM ZZDOCSAUTH WHERE RIGHT_CODE = 'SECURITY_CODE'");
            string html = Post();
            Assert.DoesNotContain("Security", html);
            Assert.DoesNotContain("Added by", html);
        }

        [Fact]
        public void CustomFieldOfTypeLIsACheckbox()
        {
            // Adds a custom field X1 of type 'L' for the screen's panel; the asserts below check
            // only its input type and its caption.
            _Host.Exec("INSERT INTO ZZCDF VALUES ('UID02148A', 'X1', 'L', 'Approved', '', 0, 0, 'ADDNEW,UPDATE', 'YES', 109000)");
            string html = Event("DEFAULT", "ADDNEW", "ZZVIEW_STATUS_CODE=VIEW");
            Assert.Matches("<input type=\"checkbox\"[^>]*name=\"Txt_CDF_X1\"", html);
            Assert.Contains("<label for=\"Txt_CDF_X1\">Approved", html);
        }

        [Fact]
        public void SearchReturnsMatchingRowsWithReadableKeys()
        {
            List<string> codes = new List<string>();
            // Each result row is the code, the logon and the key, separated by '|'.
            foreach (string row in _Host.App().Search("ZNUSRAPM.LOGON_ID", "u1", 1))
            {
                // The limit of 3 keeps the key's own '|' separators inside values[2].
                string[] values = row.Split(new[] { '|' }, 3);
                // The asserts below require Spliter, set with '|' and '=' as separators and
                // DecodeBase64 on, to give back APPV_CODE and LOGON_ID as plain text.
                Spliter key = new Spliter(values[2]);
                key.Separator = '|';
                key.Separatorb = '=';
                key.DecodeBase64 = true;
                key.Split();
                Assert.Equal(values[0], key["APPV_CODE"]);
                Assert.Equal("u1", key["LOGON_ID"]);
                Assert.Equal("u1", values[1]);
                codes.Add(values[0]);
            }
            Assert.Equal(new[] { "A1", "A2" }, codes);
            // The recursive CTE counts from 10 through 21, inserting 12 rows, x10 to x21, under
            // A3.
            _Host.Exec("WITH RECURSIVE n(i) AS (SELECT 10 UNION ALL SELECT i + 1 FROM n WHERE i < 21) INSERT INTO ZNUSRAPM (APPV_CODE, LOGON_ID) SELECT 'A3', 'x' || i FROM n");
            // All 12 inserted rows must come back.
            Assert.Equal(12, _Host.App().Search("ZNUSRAPM.APPV_CODE", "A3", 11).Count);
        }
    }
}
