/*
 * Checks and records a unit's passage through a station in a database reached through
 * MySqlConnector. A unit may pass a station only if its psn is listed under the given work order
 * in mtl_unit and has no row for that station in mtl_station_pass yet. Both public methods open
 * their own connection for the call and run the shared CanPass check on it. Any exception becomes
 * a false result, with the exception's message in errMsg.
 */
using System;
using MySqlConnector;

namespace MESUtils
{
    /// <summary>
    /// Station records of the MTL factory on its MariaDB database (schema mtl_mes.sql).
    /// </summary>
    public static class MTL_MES
    {
        /// <summary>
        /// True when the unit belongs to the work order and has not passed the station.
        /// </summary>
        public static bool CheckStation(string station, string workOrder, string host, string db, string userName, string password, string psn, out string errMsg)
        {
            try
            {
                // The using block closes the connection once the check returns. Open sits inside
                // the try, so a failed connection also ends up in errMsg.
                using (MySqlConnection conn = Open(host, db, userName, password))
                {
                    return CanPass(conn, station, workOrder, psn, out errMsg);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Records that the unit passed the station.
        /// </summary>
        public static bool SetStation(string station, string workOrder, string host, string db, string userName, string password, string psn, out string errMsg)
        {
            try
            {
                using (MySqlConnection conn = Open(host, db, userName, password))
                {
                    // The check runs again here, so a repeated call for the same psn and station
                    // fails with the "already passed" message instead of inserting a second row.
                    if (!CanPass(conn, station, workOrder, psn, out errMsg))
                    {
                        return false;
                    }
                    // passed_at comes from the database server's clock through NOW().
                    MySqlCommand cmd = new MySqlCommand("INSERT INTO mtl_station_pass (psn, station, passed_at) VALUES (@psn, @station, NOW())", conn);
                    cmd.Parameters.AddWithValue("@psn", psn);
                    cmd.Parameters.AddWithValue("@station", station);
                    cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }

        private static MySqlConnection Open(string host, string db, string userName, string password)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
            builder.Server = host;
            builder.Database = db;
            builder.UserID = userName;
            builder.Password = password;
            MySqlConnection conn = new MySqlConnection(builder.ConnectionString);
            conn.Open();
            return conn;
        }

        private static bool CanPass(MySqlConnection conn, string station, string workOrder, string psn, out string errMsg)
        {
            // Set to empty on success, so callers always get a non-null errMsg.
            errMsg = "";
            MySqlCommand unit = new MySqlCommand("SELECT COUNT(*) FROM mtl_unit WHERE psn = @psn AND work_order = @workOrder", conn);
            unit.Parameters.AddWithValue("@psn", psn);
            unit.Parameters.AddWithValue("@workOrder", workOrder);
            // COUNT(*) comes back as a numeric object, hence Convert.ToInt32; zero means the psn
            // is not under this work order.
            if (Convert.ToInt32(unit.ExecuteScalar()) == 0)
            {
                errMsg = "PSN " + psn + " is not in work order " + workOrder;
                return false;
            }
            MySqlCommand pass = new MySqlCommand("SELECT COUNT(*) FROM mtl_station_pass WHERE psn = @psn AND station = @station", conn);
            pass.Parameters.AddWithValue("@psn", psn);
            pass.Parameters.AddWithValue("@station", station);
            if (Convert.ToInt32(pass.ExecuteScalar()) > 0)
            {
                errMsg = "PSN " + psn + " has already passed station " + station;
                return false;
            }
            return true;
        }
    }
}
