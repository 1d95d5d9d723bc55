// The library's start: calls one public method of HwComClass by its name with the string
// arguments that follow it, as the host program calls this COM-style class, and prints the result.
using System;
using System.Linq;
using HwCloudLibrary;

class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		HwComClass.endpoint = Environment.GetEnvironmentVariable("OBS_ENDPOINT") ?? HwComClass.endpoint;
		HwComClass.baiduEndpoint = Environment.GetEnvironmentVariable("BAIDU_ENDPOINT") ?? HwComClass.baiduEndpoint;
		object result = typeof(HwComClass).GetMethod(args[0]).Invoke(new HwComClass(), args.Skip(1).ToArray());
		Console.WriteLine(result);
	}
}
