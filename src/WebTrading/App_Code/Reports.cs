/*
 * Builds a consolidated net position table for one user and group. A SQLite query over Holding and
 * Trade sums holdings, buys and sells per scrip. A second SQLite database then supplies each
 * scrip's last traded price, from which its current value is computed. The first connection is
 * disposed before the feed connection opens, so the two queries never share a connection.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace FT.TradingBL
{
    public class Reports
    {
        // One row per scrip the user and group hold or traded today: holdings and the day's buys (1) and sells (2) summed.
        private const string CONSOLIDATED_NET_POS_SQL =
            "SELECT nMarketSegmentId, nToken, nISINCode, sSymbol, 0.0 AS nLTP, SUM(nFree) AS nFreeORSettledHolding, " +
            "SUM(nObligation) AS nObligationHolding, SUM(nBuy) AS nTodayBuying, SUM(nSell) AS nTodaySelling, " +
            "SUM(nFree + nObligation + nBuy - nSell) AS nNetAvailable, 0.0 AS nCurrentValue FROM (" +
            "SELECT nMarketSegmentId, nToken, nISINCode, sSymbol, nFreeORSettledHolding AS nFree, nObligationHolding AS nObligation, 0 AS nBuy, 0 AS nSell " +
            "FROM Holding WHERE sUserId = @UserId AND sGroupId = @GroupId UNION ALL " +
            "SELECT nMarketSegmentId, nToken, nISINCode, sSymbol, 0, 0, CASE nBuySell WHEN 1 THEN nQuantity ELSE 0 END, CASE nBuySell WHEN 2 THEN nQuantity ELSE 0 END " +
            "FROM Trade WHERE sUserId = @UserId AND sGroupId = @GroupId) GROUP BY nMarketSegmentId, nToken ORDER BY sSymbol";

        /// <summary>
        /// strODINConn must reach the database holding Holding and Trade, strODINFEEDConn the one
        /// holding Feed; the result keeps the query's columns with nLTP and nCurrentValue filled in
        /// per row.
        /// </summary>
        public static DataTable GetConslidatedNetPos(string strODINConn, string strODINFEEDConn, string strUserId, string strGroupId)
        {
            DataTable dtNetPos = new DataTable();

            using (SqliteConnection objODINConn = new SqliteConnection(strODINConn))
            {
                SqliteCommand objCmd = new SqliteCommand(CONSOLIDATED_NET_POS_SQL, objODINConn);
                objCmd.Parameters.AddWithValue("@UserId", strUserId);
                objCmd.Parameters.AddWithValue("@GroupId", strGroupId);
                // The data adapter opens and closes the connection itself when it is closed, so no
                // Open call is needed here, unlike the feed block below.
                new SqliteDataAdapter(objCmd).Fill(dtNetPos);
            }

            // Last traded price from the feed database, 0 where it has none.
            using (SqliteConnection objFeedConn = new SqliteConnection(strODINFEEDConn))
            {
                objFeedConn.Open();
                SqliteCommand objCmd = new SqliteCommand("SELECT nLTP FROM Feed WHERE nMarketSegmentId = @Segment AND nToken = @Token", objFeedConn);
                foreach (DataRow drNetPos in dtNetPos.Rows)
                {
                    // One command is reused for every row, so the previous row's parameters must
                    // be cleared before adding this row's.
                    objCmd.Parameters.Clear();
                    objCmd.Parameters.AddWithValue("@Segment", drNetPos["nMarketSegmentId"]);
                    objCmd.Parameters.AddWithValue("@Token", drNetPos["nToken"]);
                    double dbLTP = Convert.ToDouble(objCmd.ExecuteScalar());
                    drNetPos["nLTP"] = dbLTP;
                    // For example, a net available of 150 at an LTP of 20.5 gives a current value
                    // of 3075.
                    drNetPos["nCurrentValue"] = Convert.ToDouble(drNetPos["nNetAvailable"]) * dbLTP;
                }
            }

            return dtNetPos;
        }
    }
}
