/*
 * Checks the data rules under the screen's jobs through the shared ScreenHost. It covers how a
 * retrieve criteria combines its conditions, how a setting row changes the first record fetched,
 * that a save lasts only when committed, and that a row's security right decides whether it can be
 * picked.
 */
using Xunit;

namespace Ixlelin.UserPanel.Tests
{
    /// <summary>The rules under the jobs that no job test reaches.</summary>
    [Collection("screen")]
    public class RuleTests : ScreenTests
    {
        public RuleTests(ScreenHost host) : base(host)
        {
        }

        [Fact]
        public void ConditionAndsItsTermsWithItsChildrensOrGroup()
        {
            // APPV_CODE = A1 AND (LOGON_ID contains text OR APPV_CODE contains text OR an empty child)
            Assert.Equal(new[] { "A1|u1" }, _Host.App().Find("A1", "u1"));
            // With text a1 both seeded A1 rows come back, so the APPV_CODE child matches even
            // where LOGON_ID does not contain the text.
            Assert.Equal(new[] { "A1|u1", "A1|u2" }, _Host.App().Find("A1", "a1"));
        }

        [Fact]
        public void OrderByAscNoReversesFirst()
        {
            _Host.Exec("INSERT INTO ZZSETTING VALUES ('ZZOrderByAsc', '', 'NO')");
            Assert.Equal("u2", Value(Event("RETRIEVE:FIRST", "VIEW"), "Txt_ZNUSRAPM_LOGON_ID"));
        }

        [Fact]
        public void ClosingWithoutCommitLeavesNoRow()
        {
            _Host.App().Store("u3", false);
            Assert.Empty(_Host.Rows("SELECT LOGON_ID FROM ZNUSRAPM WHERE APPV_CODE = 'A3'"));
            // The uncommitted save left nothing behind, so committing the same key yields exactly
            // one u3 row.
            _Host.App().Store("u3", true);
            Assert.Equal(new[] { "u3" }, _Host.Rows("SELECT LOGON_ID FROM ZNUSRAPM WHERE APPV_CODE = 'A3'"));
        }

        [Fact]
        public void RowAboveTheUsersSecurityRightIsNotPicked()
        {
            _Host.Exec("INSERT INTO ZNUSRAPM (APPV_CODE, LOGON_ID, ZSECURITY_RIGHT) VALUES ('A1', 'u3', 51)");
            string html = Event("RETRIEVE:PICKUP", "VIEW", "ZZEventOpts=" + Pk("A1", "u3"));
            Assert.Equal("", Value(html, UserName));
            Assert.Equal("", Value(html, "ZZVIEW_STATUS_CODE"));
            // A right of 51 is refused and 50 accepted, which pins the boundary this test checks.
            _Host.Exec("UPDATE ZNUSRAPM SET ZSECURITY_RIGHT = 50 WHERE LOGON_ID = 'u3'");
            Assert.Equal("Carol Lin", Value(Event("RETRIEVE:PICKUP", "VIEW", "ZZEventOpts=" + Pk("A1", "u3")), UserName));
        }
    }
}
