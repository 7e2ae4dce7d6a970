using System.Data;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    public class TranslatorTests
    {
        [Theory]
        [InlineData("SELECT TOP 1 NAME FROM [USER_MSTR] WHERE LOGIN_NAME = N'O''Brien'", "SELECT  NAME FROM USER_MSTR WHERE LOGIN_NAME = 'O''Brien' LIMIT 1")]
        [InlineData("SELECT * FROM USER_MSTR WITH (NOLOCK) WHERE ID IN (SELECT TOP 2 ID FROM dbo.T)", "SELECT * FROM USER_MSTR  WHERE ID IN (SELECT  ID FROM T LIMIT 2 )")]
        [InlineData("EXEC MY_PROC @A = 1, N'x'", "SELECT * FROM MY_PROC(1, 'x')")]
        [InlineData("SELECT CONVERT(VARCHAR, CREATED_ON, 103), CONVERT(INT, '5')", "SELECT to_char(CAST(CREATED_ON AS TIMESTAMP), 'DD/MM/YYYY'), CAST('5' AS INT)")]
        [InlineData("SELECT DATEADD(day, 1, GETDATE())", "SELECT DATEADD('day', 1, GETDATE())")]
        [InlineData("SELECT [dbo].[MAIL_MAPPING_LINKS]('X',1) AS L", "SELECT MAIL_MAPPING_LINKS('X',1) AS L")]
        [InlineData("SELECT 1 WHERE CONVERT(NVARCHAR(20),DATEADD(HOUR,2,D),102) < CONVERT(NVARCHAR(20),GETDATE(),102)",
            "SELECT 1 WHERE to_char(CAST(DATEADD('hour',2,D) AS TIMESTAMP), 'YYYY.MM.DD') < to_char(CAST(GETDATE() AS TIMESTAMP), 'YYYY.MM.DD')")]
        [InlineData("Security_Tools_GetAdminAccess  N'ADMIN',0,0,N''", "SELECT * FROM Security_Tools_GetAdminAccess('ADMIN', 0, 0, '')")]
        [InlineData("SELECT PEAK_USAGE FROM DAILY_PEAKUSAGE WHERE convert (datetime,substring( convert( varchar, LOG_DATE,102),1,10)) =N'2024-01-15'",
            "SELECT PEAK_USAGE FROM DAILY_PEAKUSAGE WHERE CAST(substring( to_char(CAST(LOG_DATE AS TIMESTAMP), 'YYYY.MM.DD'),1,10) AS TIMESTAMP) ='2024-01-15'")]
        [InlineData("IF EXISTS (SELECT * FROM T WHERE A = N'x') BEGIN UPDATE T SET B = CASE WHEN B = 1 THEN 2 ELSE 3 END WHERE A = 'x' END ELSE INSERT INTO T(A) VALUES ('x')",
            "DO $dms$ BEGIN IF EXISTS (SELECT * FROM T WHERE A = 'x') THEN UPDATE T SET B = CASE WHEN B = 1 THEN 2 ELSE 3 END WHERE A = 'x';  ELSE INSERT INTO T(A) VALUES ('x');  END IF;  END $dms$")]
        [InlineData("SELECT 1 FROM T WHERE A !=3AND B = 2", "SELECT 1 FROM T WHERE A !=3 AND B = 2")]
        [InlineData("IF NOT EXISTS (SELECT 1 FROM T WHERE A=5AND B=1) INSERT INTO T(A) VALUES (5)",
            "DO $dms$ BEGIN IF NOT EXISTS (SELECT 1 FROM T WHERE A=5 AND B=1) THEN INSERT INTO T(A) VALUES (5);  END IF;  END $dms$")]
        [InlineData("SELECT A FROM T WHERE B = 1 SELECT C FROM U UNION SELECT D FROM V", "SELECT A FROM T WHERE B = 1 ;SELECT C FROM U UNION SELECT D FROM V ORDER BY 1")]
        [InlineData("SELECT A FROM T OUTER APPLY (SELECT B FROM U WHERE U.A = T.A) L CROSS APPLY (SELECT 1 X) M", "SELECT A FROM T LEFT JOIN LATERAL (SELECT B FROM U WHERE U.A = T.A) L ON TRUE CROSS JOIN LATERAL (SELECT 1 X) M")]
        [InlineData("SELECT FI.FILE_ID,FILE_COMPOSITION=NULL,X = (SELECT 1 WHERE A = 2) FROM T WHERE B = 1", "SELECT FI.FILE_ID, NULL AS FILE_COMPOSITION , (SELECT 1 WHERE A = 2) AS X FROM T WHERE B = 1")]
        [InlineData("DELETE FROM T WHERE A = 1 INSERT INTO T (A) VALUES (1)", "DELETE FROM T WHERE A = 1 ;INSERT INTO T (A) VALUES (1)")]
        [InlineData("UPDATE PDF_SIGNATURE_LOCATION SET [LEFT]=1,[TOP]=2 WHERE [TYPE]=0", "UPDATE PDF_SIGNATURE_LOCATION SET \"left\"=1,TOP=2 WHERE TYPE=0")]
        [InlineData("INSERT INTO T_DEL(A, CM.B) SELECT CM.A, CM.B FROM T CM", "INSERT INTO T_DEL(A, B) SELECT CM.A, CM.B FROM T CM")]
        [InlineData("UPDATE T SET A = N'x ' WHERE L = N'ADMIN '", "UPDATE T SET A = 'x ' WHERE L = 'ADMIN'")]
        [InlineData("SELECT C AS APPS, V FROM (SELECT A1 X, A2 Y FROM T) AS S UNPIVOT ( V FOR C IN ( X, Y) ) AS OA",
            "SELECT C AS APPS, V FROM (SELECT A1 X, A2 Y FROM T) AS S CROSS JOIN LATERAL (SELECT * FROM (VALUES ('X', S.X), ('Y', S.Y)) AS dms_u (C, V) WHERE V IS NOT NULL) AS OA")]
        [InlineData("IF EXISTS(SELECT A FROM T) BEGIN SELECT A FROM T END ELSE BEGIN SELECT 0 AS A END",
            "SELECT * FROM (SELECT A FROM T) dms_if WHERE EXISTS(SELECT A FROM T) UNION ALL SELECT * FROM (SELECT 0 AS A) dms_else WHERE NOT (EXISTS(SELECT A FROM T))")]
        [InlineData("WITH T(K, P) AS (SELECT K, P FROM G WHERE P = 1 UNION ALL SELECT G.K, G.P FROM G INNER JOIN T ON G.P = T.K) SELECT * FROM T",
            "WITH RECURSIVE T(K, P) AS (SELECT K, P FROM G WHERE P = 1 UNION ALL SELECT G.K, G.P FROM G INNER JOIN T ON G.P = T.K) SELECT * FROM T")]
        [InlineData("SELECT '-1' ID, '' AS B FROM T UNION SELECT ID, B FROM T; SELECT A FROM U UNION ALL SELECT A FROM V",
            "SELECT '-1' ID, '' AS B FROM T UNION SELECT ID, B FROM T ORDER BY 1; SELECT A FROM U UNION ALL SELECT A FROM V")]
        [InlineData("UPDATE R SET D = N'2024/03/05 14:07:09:250' WHERE T = '12:30'", "UPDATE R SET D = '2024/03/05 14:07:09.250' WHERE T = '12:30'")]
        [InlineData("INSERT INTO [dbo].[PDF_CONVERSION_REQUEST]  ([QUEUE_ID] ,[DOC_ID])VALUES (1, 2)", "INSERT INTO PDF_CONVERSION_REQUEST  (QUEUE_ID ,DOC_ID)VALUES (1, 2)")]
        [InlineData("IF OBJECT_ID('PDF_CONVERSION_REQUEST') IS NOT NULL  SELECT * FROM PDF_CONVERSION_REQUEST ", "SELECT * FROM (SELECT * FROM PDF_CONVERSION_REQUEST) dms_if WHERE OBJECT_ID('PDF_CONVERSION_REQUEST') IS NOT NULL")]
        [InlineData("SELECT D.SL_NO, D.A FROM T D UNION ALL SELECT E.SL_NO, E.A FROM U E order by D.SL_NO", "SELECT D.SL_NO, D.A FROM T D UNION ALL SELECT E.SL_NO, E.A FROM U E order by SL_NO")]
        [InlineData("UPDATE T SET A = 0 WHERE L = N'x'UPDATE U SET B = 1", "UPDATE T SET A = 0 WHERE L = 'x';UPDATE U SET B = 1")]
        [InlineData("DELETE  T WHERE A = 1", "DELETE  FROM T WHERE A = 1")]
        [InlineData("UPDATE M SET M.A = (SELECT MAX(A) FROM D M1 WHERE M1.K = M.K) FROM D M INNER JOIN F ON F.K = M.K WHERE F.B = 1",
            "UPDATE D AS M SET A = (SELECT MAX(A) FROM D M1 WHERE M1.K = M.K) WHERE M.ctid IN (SELECT M.ctid FROM D M INNER JOIN F ON F.K = M.K WHERE F.B = 1) ")]
        [InlineData("DELETE VD FROM V VD INNER JOIN H VH ON VD.K = VH.K WHERE VH.M = 0 ;", "DELETE FROM V AS VD WHERE VD.ctid IN (SELECT VD.ctid FROM V VD INNER JOIN H VH ON VD.K = VH.K WHERE VH.M = 0) ;")]
        [InlineData("UPDATE OM SET P = WH.E FROM ORDER_MASTER OM INNER JOIN ALRARO_HEADER WH ON OM.ORDER_ID = WH.ORDER_ID WHERE WH.ALRARO_ID = 5", "UPDATE ORDER_MASTER OM SET P = WH.E FROM ALRARO_HEADER WH  WHERE ( OM.ORDER_ID = WH.ORDER_ID ) AND ( WH.ALRARO_ID = 5)")]
        [InlineData("SELECT STUFF((SELECT ','+ CONVERT(VARCHAR,LM.V) FROM L LM WHERE LM.C = C1.C ORDER BY LM.V FOR XML PATH('') ),1,1,'') AS V FROM C C1",
            "SELECT STUFF((SELECT string_agg(CAST(( ','+ CAST(LM.V AS TEXT) ) AS TEXT), '' ORDER BY LM.V ) FROM L LM WHERE LM.C = C1.C ),1,1,'') AS V FROM C C1")]
        [InlineData("SELECT STUFF((SELECT ', ' + ISNULL(D.NO,E.NO) NO FROM R ORDER BY R.K FOR XML PATH(''), ROOT('X'), TYPE).value('/X[1]', 'VARCHAR(MAX)'),1,1,'') N FROM T",
            "SELECT STUFF((SELECT string_agg(CAST(( ', ' + ISNULL(D.NO,E.NO) ) AS TEXT), '' ORDER BY R.K ) FROM R ),1,1,'') N FROM T")]
        [InlineData("SELECT case when PLAN_FINISH_DATE<>'' then 1 end FROM T WHERE T.D<>'' AND ISNULL(X,'')<>''",
            "SELECT case when CAST(PLAN_FINISH_DATE AS TEXT)<>'' then 1 end FROM T WHERE CAST(T.D AS TEXT)<>'' AND ISNULL(X,'')<>''")]
        [InlineData("SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = T.WRENCH_TABLE", "SELECT DATA_TYPE FROM SQLSERVER_COLUMNS WHERE TABLE_NAME = T.WRENCH_TABLE")]
        [InlineData("SELECT C.CHAR_NAME,.T.BOOKMARK_MSG FROM T", "SELECT C.CHAR_NAME,T.BOOKMARK_MSG FROM T")]
        public void RewritesWhatPostgreSqlCannotTake(string sSqlServer, string sPostgres)
        {
            Assert.Equal(sPostgres, DBTranslator.Translator.Translate(sSqlServer));
        }

        [Fact]
        public void GetDataNamesTablesAndKeepsTheQuerysSpelling()
        {
            Tools oTools = new Tools();
            DataSet oDs = new DataSet();
            string sErr = null;
            Assert.Equal(1, oTools.GetData(oTools.Native, new[] { "ONE, SELECT 1 AS Doc_No, COUNT(*) AS CNT", "*,SELECT TOP 1 ISNULL(NULL, N'a') + 'b' AS TXT" }, ref oDs, ref sErr));
            Assert.Equal("ONE", oDs.Tables[0].TableName);
            Assert.Equal("Doc_No", oDs.Tables[0].Columns[0].ColumnName);
            Assert.Equal(typeof(int), oDs.Tables[0].Columns["CNT"].DataType);
            Assert.Equal("ab", oDs.Tables[1].Rows[0]["TXT"]);
        }
    }
}
