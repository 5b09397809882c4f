/*
 * Sends the SQL text in commandText to a remote PHP endpoint as an HTTP POST and turns the XML
 * reply into a DataTableReader of string columns. executeReader builds a form-encoded body that
 * authenticates with a session id when one is set and with the login pair otherwise. It then makes
 * each "record" element a table row. If either the request or the parsing fails, it returns null
 * instead of throwing.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Data;

namespace ClassLib
{
    public class Mysqllib2
    {
        private String CR = System.Convert.ToString((char) 13);
        private String LF = System.Convert.ToString((char) 10);

        // DICHIARAZIONE DELLE VARIABILI GENERALI
        private String _urlWebDb    = "webdb.example";
        private String _loginuser   = "YOUR_LOGIN_USER";
        private String _loginpass   = "YOUR_LOGIN_PASSWORD";
        private String _sqlCommand  = "";
        /// <summary>
        /// When non-empty, this is sent instead of the login pair.
        /// </summary>
        private String _sessionid   = "";
        /// <summary>
        /// The SQL text to run; set it before calling executeReader.
        /// </summary>
        public  String commandText  = "";

        public DataTableReader executeReader()
        {
            // Escaping keeps '&' or '=' inside the SQL from splitting the form fields.
            String sqlCommand = "sqlcommand=" + Uri.EscapeDataString(commandText);
            if (_sessionid != "") {
                sqlCommand = sqlCommand + "&sessionid=" + _sessionid;
            }
            else {
                sqlCommand = sqlCommand + "&loginuser=" + _loginuser;
                sqlCommand = sqlCommand + "&loginpass=" + _loginpass;
            }
            _sqlCommand = sqlCommand;
            string httpStr = String.Empty;

            // Prepare web request...
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest) WebRequest.Create("http://" + _urlWebDb + "/licenze/sqlCommand.php");
                myRequest.Method = "POST";
                myRequest.ContentType = "application/x-www-form-urlencoded";
                byte[] data = Encoding.ASCII.GetBytes(_sqlCommand);
                // The length must be set before the request stream is opened and written.
                myRequest.ContentLength = data.Length;
                Stream stOut = myRequest.GetRequestStream();
                stOut.Write(data, 0, data.Length);
                stOut.Close();

                HttpWebResponse response = (HttpWebResponse) myRequest.GetResponse();

                using (var streamReader = new StreamReader(response.GetResponseStream())) {
                    httpStr = httpStr + streamReader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                // resta tutto a valori di partenza
            }

            // If the request failed, httpStr is still empty, so LoadXml below throws and the
            // method returns null.
            DataTable tb = new DataTable();
            DataTableReader dt;

            // Result String processing
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(httpStr);
                XmlNodeList nodes = doc.GetElementsByTagName("record");
                
                foreach( XmlNode node in nodes )
                {
                    if (node.HasChildNodes) // est. se ho dei nodi figli
                    {
                        XmlNodeList _ChildNodes = node.ChildNodes;
                        String[] _Columns  = new String[_ChildNodes.Count];
                        String[] _ColValues= new String[_ChildNodes.Count];
                        int i = 0;
                        foreach (XmlNode t in _ChildNodes)
                        {
                            // The first three child elements get a "__" prefix, which marks the
                            // columns removed after the loop.
                            if (i < 3) {
                                _Columns[i] = "__" + t.Name;
                            }
                            else {
                                _Columns[i] = t.Name;
                            }
                            _ColValues[i] = t.InnerText;

                            bool created = false;
                            for (var ic = 0; ic < tb.Columns.Count; ic++)
                            {
                                if (tb.Columns[ic].ColumnName == _Columns[i]) {
                                    created = true;
                                }
                            }
                            // A column is created only the first time its name appears, so later
                            // records reuse the existing columns.
                            if (!created) tb.Columns.Add(_Columns[i], System.Type.GetType("System.String"));
                            i++;
                        }
                        // Values fill columns by position, not by name: the i-th child goes into
                        // the i-th column.
                        tb.Rows.Add(_ColValues);
                    }
                }
                // Removes the first three columns in creation order. For example, children
                // a,b,c,name become __a,__b,__c,name, and only name is kept. With no records there
                // are no columns, so this throws and the method returns null.
                tb.Columns.RemoveAt(0);
                tb.Columns.RemoveAt(0);
                tb.Columns.RemoveAt(0);
                dt = tb.CreateDataReader();
            }
            catch (Exception)
            {
                dt = null;
            }

            return dt;

        } // EXECUTERREADER()
    }
}
