/*
 * Shapes of the "device.upgrader" call. The request carries an identifier, an args string and an
 * array of module entries, each with a state, module, version and file. The response's data holds
 * module names, a description, a version map and a step counter. Request and Response come from
 * the base types these classes extend.
 */
using Galvitor.Acs.Core.Model;
using Galvitor.Model;
using Galvitor.Net.Web;
using System.Collections.Generic;

namespace Galvitor.Tool.Ota {

    public class DeviceUpgraderRequest : Request {
        public override string method => "device.upgrader";
        public Params @params { get; set; } = new Params();
        public class Params {
            public string identifier { get; set; }
            public string args { get; set; }
            public Value[] value { get; set; }
        }
        public class Value {
            /// <summary>
            /// The default state is the name of the enum member none, produced by ToString, rather
            /// than a number.
            /// </summary>
            public string state { get; set; } = State.none.ToString();
            public string module { get; set; }
            public string version { get; set; }
            public WebFile file { get; set; } 
        }
    }


    public class DeviceUpgraderResponse : Response {

        public Data data { get; set; } = new Data();
        public class Data {
            public string module { get; set; }
            public string modulef { get; set; }
            public string desc { get; set; }

            public Dictionary<string, string> version { get; set; } 
            /// <summary>
            /// The step count starts at 0 for each new response.
            /// </summary>
            public int step { get; set; } = 0;
        }
    }
}
