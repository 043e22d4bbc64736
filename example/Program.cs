using System;
using System.IO;
using DM2WebLib;
using DM2WebLib.Utils;

// Points the instance registry at the folder shipped beside this program, reads a setting and a
// connection string, and writes a line to the module log.
string here = AppContext.BaseDirectory;
string projectDir = Path.GetFullPath(Path.Combine(here, "..", "..", ".."));
Environment.SetEnvironmentVariable("DM2_REGISTRY_ROOT", Path.Combine(projectDir, "registry"));
Environment.SetEnvironmentVariable("DM2_LOG_DIR", Path.Combine(Path.GetTempPath(), "dm2weblib-example-logs"));

Console.WriteLine("Instance:          " + dmConf.getFocus());
Console.WriteLine("CommServ host:     " + dmConf.getCommServHostName());
Console.WriteLine("Page size setting: " + dmConf.GetGenericIntVal("nSearchPageSize", 25));
Console.WriteLine("CommServ database: " + dmConf.GetCommServDBConnectionString());

LogUtil.getLogger("Example").DebugLvl("Example::Main", 1, "Read settings of instance {0}", dmConf.getFocus());
Console.WriteLine("Logged to:         " + Path.Combine(Path.GetTempPath(), "dm2weblib-example-logs", "Example.log"));
