// Stand-in for the host program's database layer (ACS_Parking.DBUtility): MariaDB through MySqlConnector.
using System.Data;
using ACS_Parking.Commons;
using MySqlConnector;

namespace ACS_Parking.DBUtility
{
    /// <summary>
    /// Each call opens its own connection from the ConnectionString setting and disposes it when
    /// done; ExecuteSql returns the affected row count.
    /// </summary>
    public static class DbHelperMySQL
    {
        static string ConnectionString
        {
            get { return ConfigInfo.GetSetting("ConnectionString"); }
        }

        public static DataSet Query(string SQLString, params MySqlParameter[] cmdParms)
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            using (MySqlCommand cmd = new MySqlCommand(SQLString, connection))
            {
                cmd.Parameters.AddRange(cmdParms);
                DataSet ds = new DataSet();
                new MySqlDataAdapter(cmd).Fill(ds);
                return ds;
            }
        }

        public static int ExecuteSql(string SQLString, params MySqlParameter[] cmdParms)
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            using (MySqlCommand cmd = new MySqlCommand(SQLString, connection))
            {
                cmd.Parameters.AddRange(cmdParms);
                connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
