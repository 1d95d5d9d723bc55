using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using HwCloudLibrary;
using Newtonsoft.Json.Linq;
using Xunit;

public class BaiduTests
{
	const string AppKey = "test-app-key", SecretKey = "test-secret-key";
	/// <summary>
	/// Static, so the listener starts once, when the class is first used, and stays up for every
	/// test after that.
	/// </summary>
	static readonly string Endpoint = StartStandIn();
	readonly HwComClass com = new HwComClass();

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	static string StartStandIn()
	{
		int port = FreePort();
		BaiduAi.Program.Start("http://127.0.0.1:" + port + "/", AppKey, SecretKey);
		return "http://127.0.0.1:" + port;
	}

	public BaiduTests()
	{
		// xUnit builds a new instance for each test, so this resets the endpoint that
		// GetOcrFpBaiDuTurnsTheWordsIntoInvoiceJson redirects.
		HwComClass.baiduEndpoint = Endpoint;
	}

	static string Picture(string name)
	{
		return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
	}

	[Fact]
	public void GetTokenBaiDuGivesATokenForTheRightKeysOnly()
	{
		Assert.NotEqual("", com.GetTokenBaiDu(AppKey, SecretKey));
		Assert.Equal("", com.GetTokenBaiDu(AppKey, "wrong"));
	}

	[Fact]
	public void GetOcrFpBaiDuTurnsTheWordsIntoInvoiceJson()
	{
		Assert.Equal("{\"suess\":\"OK\",\"fpdm\":\"044031900211\",\"fphm\":\"87654321\",\"kprq\":\"2020-03-19\",\"gfnsrsbh\":\"91440300MA5G1234XY\",\"gfdwmch\":\"深圳样例电子有限公司\","
			+ "\"xfnsrsbh\":\"91440101MA59ABCD1K\",\"xfdwmch\":\"广州演示物流有限公司\",\"wpxxlist\":["
			+ "{\"wpmch\":\"*计算机配套产品*鼠标\",\"wpgg\":\"M100\",\"wpdw\":\"个\",\"wpsl\":\"3\",\"wpdj\":\"30.00\",\"wpje\":\"90.00\",\"wpshl\":\"13\",\"wpse\":\"11.70\"},"
			+ "{\"wpmch\":\"*运输服务*运费\",\"wpgg\":\"\",\"wpdw\":\"次\",\"wpsl\":\"1\",\"wpdj\":\"500.00\",\"wpje\":\"500.00\",\"wpshl\":\"免税\",\"wpse\":\"***\"}]}",
			com.GetOcrFpBaiDu(Picture("vat_invoice.json"), AppKey, SecretKey));
		Assert.Equal("{\"suess\":\"NO\"}", com.GetOcrFpBaiDu(Picture("vat_invoice.json"), AppKey, "wrong"));
		// A port just freed by FreePort has no listener, so this checks that a failed connection
		// also yields suess NO.
		HwComClass.baiduEndpoint = "http://127.0.0.1:" + FreePort();
		Assert.Equal("{\"suess\":\"NO\"}", com.GetOcrFpBaiDu(Picture("vat_invoice.json"), AppKey, SecretKey));
	}

	[Fact]
	public void GetOcrBankSkdBaiDuTurnsTheFieldsIntoReceiptJson()
	{
		Assert.Equal("{\"je\":\"1,250.00\",\"fkhm\":\"深圳样例电子有限公司\",\"fkbankname\":\"中国工商银行深圳分行\",\"fkbankzhh\":\"4000021109200123456\",\"rq\":\"2020-03-19\","
			+ "\"skhm\":\"广州演示物流有限公司\",\"skbankname\":\"中国建设银行广州分行\",\"skbankzhh\":\"44050110012300004567\",\"remark\":\"货款\",\"dzhdcode\":\"HD20200319000123\"}",
			com.GetOcrBankSkdBaiDu(Picture("bank_receipt.json"), AppKey, SecretKey));
		JObject failed = JObject.Parse(com.GetOcrBankSkdBaiDu(Picture("bank_receipt.json"), AppKey, "wrong"));
		Assert.Equal("NO", (string)failed["suess"]);
		Assert.NotEqual("", (string)failed["error"]);
	}
}
