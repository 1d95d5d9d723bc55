using System;
using System.IO;
using HwCloudLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

public class PdfTests
{
	static readonly string Pdf = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "invoice.pdf");

	[Fact]
	public void ReadPdfGivesTheInvoiceFieldsAndEachGoodsLine()
	{
		// The buyer's name and number lines are short (no password area beside them); the second line is tax-exempt.
		JObject fp = JObject.Parse(new HwComClass().ReadPdf(Pdf));
		JArray goods = (JArray)fp["wpxxlist"];
		fp.Remove("wpxxlist");
		Assert.Equal("{\"fpdm\":\"011001900111\",\"fphm\":\"12345678\",\"kprq\":\"2020-03-19\",\"gfdwmch\":\"北京测试科技有限公司\",\"gfnsrsbh\":\"91110108MA01ABCDEF\","
			+ "\"xfdwmch\":\"上海示例贸易有限公司\",\"xfnsrsbh\":\"91310000MA1FL0XY2Z\"}", fp.ToString(Formatting.None));
		Assert.Equal(2, goods.Count);
		Assert.Equal("{\"wpmch\":\"*纸制品*笔记本\",\"wpgg\":\"B5\",\"wpdw\":\"本\",\"wpsl\":\"20\",\"wpdj\":\"4.50\",\"wpje\":\"90.00\",\"wpshl\":\"9\",\"wpse\":\"8.10\"}",
			goods[0].ToString(Formatting.None));
		// A line without a spec keeps none of the line above's.
		Assert.Equal("{\"wpmch\":\"*信息技术服务*维护费\",\"wpgg\":\"\",\"wpdw\":\"次\",\"wpsl\":\"1\",\"wpdj\":\"500.00\",\"wpje\":\"500.00\",\"wpshl\":\"免税\",\"wpse\":\"***\"}",
			goods[1].ToString(Formatting.None));
	}

	[Fact]
	public void GetFpxxGivesCodeAndNumber()
	{
		Assert.Equal("011001900111|12345678|", new HwComClass().GetFpxx(Pdf));
	}
}
