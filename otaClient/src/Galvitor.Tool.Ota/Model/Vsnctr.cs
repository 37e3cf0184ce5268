/*
 * Loads the upgrade files recorded for one device and derives from them the module and version
 * lists a caller offers for selection. The constructor fetches the list through a session service,
 * filtered by module, and init reloads it through the request manager for the device as a whole.
 * Every getter reads that shared list. GetVersionLst picks which versions to offer from the
 * caller's role and, for one role, from the device's client id and a further service lookup.
 * Values placed into query text pass through Quote first.
 */
using Galvitor.Acs.Core.Model;
using Galvitor.Tool.Ota.ServiceReference2;
using Galvitor.Tool.Ota.ServiceReference5;
using Galvitor.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Galvitor.Tool.Ota.Properties;

namespace Galvitor.Tool.Ota
{
    class Vsnctr
    {
       
        /// <summary>
        /// Cached upgrade files, replaced by the constructor or by init and read by every getter.
        /// </summary>
        List<UpgraderFile> upgraderFileLst;
        List<UpgraderFile> upgraderFileLstForDevice;
        Device device;
        List<string> versionLst;
        RequestManagerClient client = App.RequestManagerClient;
        string module;/// <summary>
                      /// provider cache component for client
                      /// </summary>
        public Vsnctr(Device device, string m)
        {
            this.device = device;
            var s = "";
            // Product key "la" gets an exact module match, as in = 'abc'; any other key gets a
            // substring match, as in like '%abc%'.
            if (device.ProductKey == "la")
            {
                s = "= '" + Quote(m) + "'";
            }
            else
            {
                s = "like '%" + Quote(m) + "%'";
            }
            var serverClient = new SessionManagerClient();
            // The service receives the condition fragment built above, and its JSON reply is
            // turned into files using the application language.
            dynamic o = DynamicJson.Parse(serverClient.QryUpgraderFiles1(device.ProductKey, device.DeviceName, s));
            serverClient.Close();
            upgraderFileLst = UpgraderFile.GetList(o, App.Language);
        }
        
       
       public void init()
        {
            // Query action against ota_upgraderFiles for all columns of this device's rows,
            // ordered by module; the reply's data member holds the rows.
            var action = new Model_action(Generate.NumID(), "system.qry",
                 new one_condition("default", "ota_upgraderFiles", "*", "ProductKey = '" + Quote(device.ProductKey) + "' and DeviceName ='" + Quote(device.DeviceName) + "' order by module"));
            dynamic o = DynamicJson.Parse(client.Request(DynamicJson.Serialize(action)));
            upgraderFileLst = UpgraderFile.GetList(o.data, App.Language);
        }
       public List<UpgraderFile> GetUpgraderFileLstAll()
        {
            return upgraderFileLst;
        }
        public Device Device
        {
            get { return device; }
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted SQL literal, turning O'Neil
        /// into O''Neil; null is returned as null.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Return the module list
        /// </summary>
        /// <returns></returns>
        public List<string> GetModuleLst()
        {
            var n = new List<string>();
            
            n.Sort();
            return n;
        }

        /// <summary>
        /// Return the submoule list
        /// </summary>
        /// <returns></returns>
        public List<string> GetSubModuleLst()
        {
            var n = new List<string>();

            // Distinct module values of the cached files, sorted with the default string
            // comparison.
            n.AddRange(upgraderFileLst.Select(p => p.module).ToList().Distinct());
            n.Sort();
            return n;
        }

        /// <summary>
        /// Return the upgraderfile version with Control
        /// </summary>
        /// <returns></returns>
        public List<string> GetVersionLst()
        {
            // Wrapping the role in parentheses makes IndexOf match whole entries only: role "1"
            // becomes "(1)", which is not found even though "(11)" is listed.
            var role = "(" + App.Permission.rname + ")";
            #region //Judge the rname rate
            // Rates 1 and 3 have no case below, so those roles get an empty list.
            var rate = 3;//3 for All test 
            if ("(2),(3),(4),(5),(7),(11),(12),(13)".IndexOf(role) >= 0)
            {
                rate = 0;//0 for all formal
            }
            else if (App.Permission.rname == "8")
            {
                rate = 1;//mixed qa formal for mix
            }
            else if (App.Permission.rname == "9")
            {
                rate = 2;//2 for TAG QA
            }
            #endregion
            var versionLst = new List<string>();
            switch (rate)
            {
                case 0:
                    //return all of the format, sort and bind the combobox data source
                    versionLst = upgraderFileLst.FindAll(pp => pp.state < 3).Select(p => p.versionCtrl).ToList().Distinct().ToList();
                    break;
                case 2:
                    // With no usable client id, the highest versionCtrl per tag among state 1
                    // files is returned unsorted.
                    if (string.IsNullOrEmpty(device.ClientId.Replace(";", "").Replace(" ", "")))
                    {
                        versionLst = upgraderFileLst.FindAll(pp => pp.state == 1).GroupBy(x => new
                        {
                            tag = x.tag
                        }).Select(group => new { versionCtrl = group.Max(p => p.versionCtrl) }).Select(s => s.versionCtrl).ToList();
                     
                      
                        return versionLst;

                    }
                    else
                    {
                        var tagversionCtrl = "";
                        // The service lookup is skipped when the client id is either of two
                        // parenthesised placeholder values.
                        if (device.ClientId != "(" + Resources.String66 + ")" && device.ClientId != "(未获取)")
                        {
                            var serverClient = new SessionManagerClient();
                            var sList = serverClient.GetVersionList1(device.ProductKey, device.DeviceName, device.ClientId).ServiceResult;
                            serverClient.Close();
                            if (sList.Count() > 0)
                            {

                                // Only the last '|' segment of the first result is read; for
                                // "x|<v>:1.2" the parts are "<v>" and "1.2", giving "1.2;", since
                                // the marker check ignores case.
                                var tClientIds = sList[0].content.Split('|');
                                var result = tClientIds[tClientIds.Count() - 1];
                                var vos = result.Split(':');
                                if (vos[0].ToUpper() == "<V>")
                                {
                                    var ver = vos[1].Replace(";", "") + ";";
                                    versionLst.Add(ver);
                                    tagversionCtrl = ver;
                                }
                            }
                        }
                        ///solve on version not found
                        if (versionLst.Count == 0)
                        {
                            versionLst = upgraderFileLst.FindAll(pp => pp.state == 1).GroupBy(x => new
                            {
                                tag = x.tag
                            }).Select(group => new { versionCtrl = group.Max(p => p.versionCtrl) }).ToList().Select(s => s.versionCtrl).ToList();
                         

                            return versionLst;
                        }
                        
                        // Finds a cached file with the reported version, ignoring semicolons; if
                        // none exists, only the reported version is returned.
                        var uf = upgraderFileLst.Find(pp => pp.versionCtrl.Replace(";", "") == tagversionCtrl.Replace(";",""));
                        if (uf == null)
                            return versionLst;
                        // Adds the highest state 1 version of the same tag when it differs from
                        // the reported one, so at most two entries result.
                        var listDisplay = upgraderFileLst.FindAll(pp => pp.state == 1 && pp.tag == uf.tag);
                        var ls = listDisplay.Select(p => p.versionCtrl).ToList().Distinct().ToList();
                        ls.Sort();
                        if (ls.Count > 0)
                        {
                            if (ls[ls.Count - 1] != tagversionCtrl)
                            {
                                versionLst.Add(ls[ls.Count - 1]);
                            }
                        }
                        
                        // Negating CompareTo sorts the list in descending order.
                        versionLst.Sort(delegate (string x, string y) { return -(x.CompareTo(y)); });
                        return versionLst;
                       
                    }
            }

                versionLst.Sort(delegate (string x, string y) { return -(x.CompareTo(y)); });
            return versionLst;
        }

        public List<string> GetVersionLstQuantitative(string versionCtrl, bool isAll)
        {
            var versionLst = new List<string>();
            try
            {
                if (isAll)
                {
                    // Matches versionCtrl plus ";" exactly; joining "1.2;" and splitting on ';'
                    // gives "1.2" and "", and the empty entry is dropped below.
                    versionLst = string.Join("", upgraderFileLst.FindAll(pp => pp.state >=1 && pp.versionCtrl == versionCtrl+";").Select(p => p.versionCtrl).ToList().Distinct().ToList()).Split(';').ToList().Distinct().ToList();
                    versionLst = versionLst.FindAll(p => p != "");
                }
                else
                {
                    var serverClient = new SessionManagerClient();
                    var sanma = serverClient.Getsanma(device.ProductKey, device.DeviceName, versionCtrl);
                    serverClient.Close();
                    // Keeps files whose versionCtrl the sanma reply reports as contained in it.
                    var accessUpgraderFileLst = upgraderFileLst.FindAll(pp => sanma.Contains(pp.versionCtrl));
                    versionLst = string.Join("", accessUpgraderFileLst.Select(p => p.versionCtrl).ToList().Distinct().ToList()).Split(';').ToList().Distinct().ToList();
                    versionLst = versionLst.FindAll(p => p != "");
                }
                   
             
            }
            catch(Exception e)
            {
                // Any failure is logged under "uperror", and the list as last assigned is
                // returned, empty if the failure came before any assignment.
                Logger.WriteException("uperror", e);
            }

            return versionLst;
          
        }


        public List<UpgraderFile> GetUpgraderFileLstForVersionCtrl(string versionCtrl)
        {
            // Substring match, so "1.2" also selects files whose versionCtrl is "11.2;".
            var uf = upgraderFileLst.FindAll(p => p.versionCtrl.Contains(versionCtrl));
            return uf;
        }
    }
}
