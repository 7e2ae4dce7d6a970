/*
 * Checks the cache calls of cUtilities against a session written straight into LOGIN_DETAILS. It
 * builds the input with GetSchemaCreateCache, stores it twice with CreateCache and reads it back
 * with GetCacheDetails. Finally a token with no session row is refused.
 */
using System;
using System.Data;
using Nucleus_GateWay;
using Shared;
using Shared.NucleusEnumerators;
using Xunit;

namespace Utilities.Tests
{
    public class GatewayTests
    {
        [Fact]
        public void ARememberedAnswerIsStoredAndReadBackThroughTheWebApiCacheEndpoints()
        {
            Tools oTools = new Tools();
            oTools.LoginName = "cache_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            oTools.sToken = Guid.NewGuid().ToString("N");
            // The login row with this token is what lets the cache calls through. Without it they
            // would fail like the closed session at the end.
            oTools.Execute("INSERT INTO LOGIN_DETAILS (LOGIN_NAME, SERVER_ID, LOGIN_DATE, LAST_ACCESS_TIME, TOKEN) VALUES (@p0, 1, GETDATE(), GETDATE(), @p1)",
                oTools.LoginName, oTools.sToken);
            cUtilities oUtilities = new cUtilities(ref oTools);
            DataSet oDs = new DataSet(), oRead = new DataSet();
            string sErr = string.Empty;

            Assert.Equal(ReturnCode_Nucleus.Success, oUtilities.GetSchemaCreateCache(ref oDs, ref sErr));
            oDs.Tables["INPUT_MAIN"].Rows.Add(1, 7, 3, "frmTaskDetails/frmMappMessage", "No");
            Assert.Equal(ReturnCode_Nucleus.Success, oUtilities.CreateCache(ref oDs, ref sErr));
            oDs.Tables["INPUT_MAIN"].Rows[0]["CACHE_VALUE"] = "Yes";
            // Same keys with a new value: the second store replaces the first rather than adding a
            // row.
            Assert.Equal(ReturnCode_Nucleus.Success, oUtilities.CreateCache(ref oDs, ref sErr));
            Assert.Equal(ReturnCode_Nucleus.Success, oUtilities.GetCacheDetails(ref oRead, 7, 3, "frmTaskDetails/frmMappMessage", ref sErr));
            Assert.Equal("Yes", oRead.Tables[0].Rows[0]["CACHE_VALUE"]);
            // Exactly one row is read back, holding the later value "Yes".
            Assert.Single(oRead.Tables[0].Rows);

            // No LOGIN_DETAILS row holds this token, so the same read now fails.
            oTools.sToken = "closed-session";
            Assert.Equal(ReturnCode_Nucleus.Failure, oUtilities.GetCacheDetails(ref oRead, 7, 3, "frmTaskDetails/frmMappMessage", ref sErr));
        }
    }
}
