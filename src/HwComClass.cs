/*
 * Stores files in an OBS bucket, extracts invoice fields from PDF text, and calls Baidu OCR for
 * invoices and bank receipts. Upload, download and delete calls build a fresh ObsClient and
 * compose a key as nsrshb, a folder picked by flag, and a file name. They keep that key in static
 * objectName, then run a private helper directly or open the FrmFileProess dialog and read its
 * outcome from LerrorStr. ReadPdf and GetFpxx write the first PDF page's text to pdftotxt.txt
 * beside the executable and scan it line by line for label text. The OCR methods fetch a token,
 * post the base64 image as a form field, and return a hand-built JSON string.
 */
using System;
using OBS;
using OBS.Model;
using System.IO;
using Spire.Pdf;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HwCloudLibrary
{
	/// <summary>
	/// Every field is static, so all instances share one key, one local path and one result, and
	/// each public call overwrites them.
	/// </summary>
	public class HwComClass
	{
		static public string endpoint = "https://obs.cn-north-4.myhuaweicloud.com";
		static public string baiduEndpoint = "https://aip.baidubce.com"; //百度AI 服务地址
		/// <summary>
		/// Key pair passed to every ObsClient that the public storage methods construct.
		/// </summary>
		static public string AK = "YOUR_ACCESS_KEY";
		static public string SK = "YOUR_SECRET_KEY";
		static public string bucketName = "sample-data-bucket";
		/// <summary>
		/// Object key read by UpFile, DownFile and UploadProgress; the public methods must set it
		/// before calling them.
		/// </summary>
		static public string objectName = "";
		static public ObsClient client;
		static public ObsConfig config;
		/// <summary>
		/// Result channel from UploadProgress, read by UpMainFile and DownMainFileProess after
		/// their dialog closes: "OK" or an error text.
		/// </summary>
		static public string LerrorStr = "";
		/// <summary>
		/// Local path consumed by UploadProgress, set just before the dialog is shown.
		/// </summary>
		static public string filePath = "";
		/// <summary>
		/// Whole megabytes from GetFileSize, compared against 10 in UpMainFile.
		/// </summary>
		static public double filesize = 0;
		/// <summary>
		/// Set to "1" by UpMainFile and DownMainFile and to "2" by DownMainFileProess before any
		/// transfer starts.
		/// </summary>
		static public string Option = "";
		
		
		//取得文件大小MB
		private float GetFileSize(string filepath)
		{
			float fileSize = 0;
			System.IO.FileInfo fi = new System.IO.FileInfo(filepath);
			// Length is a long, so this is integer division that truncates before the float
			// conversion: 10,485,759 bytes gives 9, and 10,485,760 gives 10.
			fileSize = fi.Length / 1048576;

			return fileSize;
		}
		
		private string UpFile(string filepath)
		{
			string Apath = Application.StartupPath; //A路径
			string filename1 = Path.GetFullPath(Apath + "\\hwcloud.txt"); //B路径
			
			// StreamWriter truncates hwcloud.txt on every call, so after a successful upload the
			// log is empty and only the latest failure is kept.
			TextWriter w = new StreamWriter(filename1);
			
			
			string errorstr = "";
			//客户端上传文件
	
			
			try
			{
				// Uses the shared bucket and objectName; only the local source path comes from the
				// argument.
				PutObjectRequest request = new PutObjectRequest()
				{
					BucketName = bucketName,
					ObjectKey = objectName,
					FilePath = filepath,
				};
				PutObjectResponse response = client.PutObject(request);
				
				
				errorstr = "OK";
				
				
			}
			catch (Exception ex)
			{
				// Catches every exception type and returns the message plus the full exception
				// text, which is also written to the log.
				errorstr = "错误信息：" + ex.Message.ToString() + "# " + ex.ToString();
				w.WriteLine("---------" + filepath + "---------");
				w.WriteLine("error:" + errorstr);
			}
			w.Close();
			
			return errorstr;


		}
		
		
		//客户端下载文件 要单独处理
		private string DownFile(string filepath)
		{
			string errorstr = "OK";
			try
			{
				GetObjectRequest request = new GetObjectRequest
				{
					BucketName = bucketName,
					ObjectKey = objectName,
				};

				// Only ObsException is caught below, so local file errors during delete or write
				// propagate to the caller.
				using (GetObjectResponse response = client.GetObject(request))
				{
					 //删除
					if (System.IO.File.Exists(filepath))
					{
						// Removes any existing file first, so the download replaces it rather than
						// failing or appending.
						System.IO.File.Delete(filepath);
					}
					if (!System.IO.File.Exists(filepath))
					{
						response.WriteResponseStreamToFile(filepath);
					}
				}
			}
			catch (ObsException ex)
			{
				errorstr = "错误代码：" + ex.ErrorCode.ToString() + " 错误消息：" + ex.ErrorMessage.ToString();
			}
			return errorstr;
		}
		
		//文件上传
		
		private void UploadProgress()
		{
			// Receives the transfer percentage from the callback; it stays local and is not
			// reported further.
			int jd = 0;
			try
			{
				PutObjectRequest request = new PutObjectRequest()
				{
					BucketName = bucketName,
					ObjectKey = objectName,
					FilePath = filePath,
				};
				//上传进度回调Option
				request.ProgressType = ProgressTypeEnum.ByBytes;
				// With ByBytes, the callback fires after each 1,048,576 bytes sent.
				request.ProgressInterval = 1024 * 1024 ; //每上传1M回调一次进度通知

				request.UploadProgress += delegate(object sender, TransferStatus status)
				{
					jd = status.TransferPercentage;
				};
				
				
				PutObjectResponse response = client.PutObject(request);
				
				// Results go to the static LerrorStr rather than a return value, so a caller that
				// runs this elsewhere can read them afterwards.
				LerrorStr = "OK";

				
			}

			catch (ObsException ex)
			{
				LerrorStr = "错误代码：" + ex.ErrorCode.ToString() + " 错误消息：" + ex.ErrorMessage.ToString();
			}
			
		}
		
		public string UpMainFile(string path, string nsrshb,string flag)
		{
			
			// A new client is created per call with the static endpoint and key pair.
			client = new ObsClient(AK, SK, endpoint);
			string errorstr = "OK";

			
			// Must run before the flag branches; the size decides between a direct upload and the
			// dialog below.
			filesize = GetFileSize(path);
			
			//取文件名
			string  FileName = Path.GetFileName(path); 
			// Flag "1", "2" and "3" map to the backdb, backdzzb and backimg folders. For example,
			// nsrshb "N1", path "C:\d\a.bak" and flag "1" give "N1/backdb/a.bak". Any other flag
			// leaves objectName as the previous call set it.
			if (flag == "1")
			{
				objectName = nsrshb + "/backdb/" +  FileName; //文件名在云网盘上的存储
			}
			if (flag == "2")
			{
				objectName = nsrshb + "/backdzzb/" +   FileName; //文件名在云网盘上的存储
			}
			if (flag == "3")
			{
				objectName = nsrshb + "/backimg/" +   FileName; //文件名在云网盘上的存储
			}
			
			//上传文件大小判断,超过10MB的文件使用进度窗口上传
			Option="1";
			// Sizes 0 to 9 whole MB upload directly and return UpFile's text. Anything of 10 MB or
			// more goes through the modal dialog, and the result is taken from LerrorStr.
			if (filesize < 10)
			{
				errorstr = UpFile(path);
			}
			else
			{
				// filePath must be set before ShowDialog, because it is the static path the
				// dialog-driven transfer sees.
				filePath=path;
				FrmFileProess myform=new FrmFileProess();
				myform.ShowDialog();
				errorstr=LerrorStr;
			}
			return errorstr;
		}
		
		
		public string DownMainFile(string path, string nsrshb,string flag) //文件保存路径,存放本地
		{
			client = new ObsClient(AK, SK, endpoint);
			string errorstr = "OK";
			// Only the file name of the local path forms the key, so the object is saved to
			// exactly that local path.
			string  FileName = Path.GetFileName(path); 	//取文件名
			
			if (flag == "1")
			{
				objectName = nsrshb + "/backdb/" + FileName;
			}
			if (flag == "2")
			{
				objectName = nsrshb + "/backdzzb/" + FileName;
			}
			if (flag == "3")
			{
				objectName = nsrshb + "/backimg/" + FileName;
			}
			Option="1";
			// Downloads synchronously regardless of size; DownMainFileProess is the dialog-based
			// variant.
			errorstr = DownFile(path); //不要文件大小限制

			return errorstr;
		}
		
		
		
		public string DownMainFileProess(string path, string nsrshb,string flag) //文件保存路径,存放本地
		{
			client = new ObsClient(AK, SK, endpoint);
			string errorstr = "OK";
			string  FileName = Path.GetFileName(path); 	//取文件名
			
			if (flag == "1")
			{
				objectName = nsrshb + "/backdb/" + FileName;
			}
			if (flag == "2")
			{
				objectName = nsrshb + "/backdzzb/" + FileName;
			}
			if (flag == "3")
			{
				objectName = nsrshb + "/backimg/" + FileName;
			}
			// Option "2" distinguishes this download path from the "1" set by the upload and
			// direct download methods.
			Option="2";
			filePath=path;
			FrmFileProess myform=new FrmFileProess();
			myform.ShowDialog();
			// Returns whatever LerrorStr holds after the dialog closes, so a stale value from an
			// earlier call remains if nothing overwrites it.
			errorstr=LerrorStr;
			

			return errorstr;
		}
		
		public string DeleteObject(string filename, string nsrshb,string flag) //文件保存路径,存放本地
		{
			client = new ObsClient(AK, SK, endpoint);
			string errorstr = "OK";


			
			if (flag == "1")
			{
				// Unlike the upload and download methods, the name is used as given, without
				// Path.GetFileName.
				objectName = nsrshb + "/backdb/" + filename;
			}
			if (flag == "2")
			{
				objectName = nsrshb + "/backdzzb/" + filename;
			}
			if (flag == "3")
			{
				objectName = nsrshb + "/backimg/" + filename;
			}
			try
			{
				
				DeleteObjectRequest request = new DeleteObjectRequest()
				{
					BucketName = bucketName,
					ObjectKey = objectName,
				};
				
				DeleteObjectResponse response = client.DeleteObject(request);
				
				
			}

			catch (ObsException ex)
			{
				errorstr = "错误代码：" + ex.ErrorCode.ToString() + " 错误消息：" + ex.ErrorMessage.ToString();
			}
			return errorstr;
		}
		
		//删除多个文件
		public string DeleteObjectS(string filename, string nsrshb,string flag) //文件保存路径,存放本地  文件名可以用分隔符，以|结束
		{
			client = new ObsClient(AK, SK, endpoint);
			string errorstr = "OK";


			string path="";
			if (flag == "1")
			{
				path = nsrshb + "/backdb/" ;
			}
			if (flag == "2")
			{
				path = nsrshb + "/backdzzb/" ;
			}
			if (flag == "3")
			{
				path = nsrshb + "/backimg/" ;
			}
			// "a.bak|b.bak|" trims to "a.bak|b.bak" and splits into two names. An empty argument
			// yields one empty name, so the only key sent is the folder prefix itself.
			string[] Nsourcefile = filename.TrimEnd('|').Split('|');
			
			
			try
			{
				// Quiet mode asks the service to report only failed keys. The response is not
				// inspected, so only an ObsException changes the returned "OK".
				DeleteObjectsRequest request = new DeleteObjectsRequest()
				{
					BucketName = bucketName,
					Quiet = true,
				};

				for (int i = 0; i < Nsourcefile.Length; i++)
				{
					request.AddKey(path+Nsourcefile[i]);
				}
				DeleteObjectsResponse response = client.DeleteObjects(request);
				
				
			}

			catch (ObsException ex)
			{
				errorstr = "错误代码：" + ex.ErrorCode.ToString() + " 错误消息：" + ex.ErrorMessage.ToString();
			}
			return errorstr;
		}
		
		//读取pdf文件
		
		public string ReadPdf(string PdfFile)
		{

			string jsonfpxx="";
			

			PdfDocument doc = new PdfDocument();
			//加载PDF文档
			
			doc.LoadFromFile(PdfFile);

			//取第一页并提取文本
			PdfPageBase pbase = doc.Pages[0];
			// Only page index 0 is read; text on later pages is ignored.
			string strtmp = pbase.ExtractText();
			doc.Close();


			string Apath = Application.StartupPath;
			if (File.Exists(Apath + "\\pdftotxt.txt"))
					{
						// The text is written to a shared file in the startup folder and read
						// back, which also splits it into lines.
						File.Delete(Apath + "\\pdftotxt.txt");
					}
			string filename1 = Path.GetFullPath(Apath + "\\pdftotxt.txt");
			TextWriter w = new StreamWriter(filename1);
			w.WriteLine(strtmp);
			w.Close();

	
			
			string spmc="";
			string ggxh="";
			string jldw="";
			string wpsl="";
			string wpdj="";
			string wpje="";
			string wpslv="";
			
			string wpse="";
			
			string fpdm="";
			string fphm="";
			string kprq="";
			
			string gfmc="";
    		string gfsb="";
    		string xfmc="";
    		string xfsb="";
			

			string[] St=null;
			
			string wpxx="";
			StreamReader objReader = new StreamReader(Apath + "\\pdftotxt.txt");
			// i is the 1-based number of the current line. spwblabel and jshjlabel hold the line
			// numbers of the item header and of the total row, where 0 means not seen yet.
			int i=0;
			int spwblabel=0;
			int jshjlabel=0;
			// jqbh is the cut position between an item's name and its columns. It carries over to
			// later rows when a row has no run of three spaces.
			int jqbh=0;
			int id=0;
			
			jsonfpxx="{";
			
			try
			{
				while (!objReader.EndOfStream)
				{
					
					string sLine = objReader.ReadLine();
					i=i+1;
					
					int m=0;
					
					
					m=sLine.IndexOf("发票代码:");
						if (m>=0)  
					{
						// Each label is 5 characters including the colon, so m+5 starts the value;
						// spaces are removed only when the JSON is built.
						fpdm=sLine.Substring(m+5,sLine.Length-(m+5));
						
						
					}
					m=sLine.IndexOf("发票号码:");
					if (m>=0)  
					{
						fphm=sLine.Substring(m+5,sLine.Length-(m+5));					
					}
					m=sLine.IndexOf("开票日期:");
					if (m>=0)  
					{
						kprq=sLine.Substring(m+5,sLine.Length-(m+5));
						kprq=kprq.Replace(" ","");
						// After removing spaces, "YYYY年MM月DD日" and "YYYYMMDD" both become
						// "YYYY-MM-DD". Text shorter than these fixed offsets throws out of the
						// method.
						string nf=kprq.Substring(0,4); //年份
						string yf="";
						string rq="";
						if ((kprq.Substring(4,1))=="年")
						{
							yf=kprq.Substring(5,2);
							rq=kprq.Substring(8,2);
						} else
						{
							yf=kprq.Substring(4,2);
							rq=kprq.Substring(6,2);
						}
						
					kprq=nf+"-"+yf+"-"+rq;
						
					}					
					//取购买方统一社会信用代码/纳税人识别号 
					//取购买方名称
					
					//取得机号
						if (spwblabel==0)
					{
					m=sLine.IndexOf("机器编号");
					if (m>=0)  
					{
						
						id=i;
						
					}
						
					if ((id+1)==i)
					{
						m=sLine.IndexOf("称:");
						if (m>=0)
						{
							m=sLine.IndexOf(":");
							// Takes text after the first colon, capped at 60 characters; Math.Min
							// avoids running past the line end.
							gfmc=sLine.Substring(m+1,Math.Min(60,sLine.Length-(m+1)));
						}
					}
					m=sLine.IndexOf("纳税人识别号:");
					if (m>=0)
					{
							// The label is 7 characters; the ID is capped at 40 characters. The
							// last match before the header wins.
							gfsb=sLine.Substring(m+7,Math.Min(40,sLine.Length-(m+7)));
					}
					}
					//取得项目的序号
					m=sLine.IndexOf("货物或应税劳务、服务名称");
					if (m>=0)  
					{
						// Runs on every line, so a repeated header moves the start of the item
						// rows forward.
						spwblabel=i;
					}
					

					string sb2="";
					bool t=false;
					
					if ((i>spwblabel) && (spwblabel>0))
					{
						
						
						sLine=sLine.TrimStart();
						m=sLine.IndexOf("*");
						// Only lines after the header that contain "*" are treated as item rows.
						if (m>=0)  
						{
							
							int k=0;int l=0;
						// l counts consecutive whitespace characters, and the third one in a row
						// marks the end of the name. In "*A*B    pcs 2 50 100 13% 13", the cut
						// falls on the third space after "*A*B".
						for (k=0;k<sLine.Length;k++)
						{
							if  (sLine[k].ToString().Trim().Length==0) 
							{
								l=l+1;
							}
							else
							{
								l=0;
							}
							if (l>2) 
							{
							jqbh=k;
						
							break;
							}
							
						}
						
						sb2="";
						sb2=sLine.Substring(0,jqbh)+"|";
						// Removing double spaces drops the two spaces that preceded the cut from
						// the name.
						sb2=sb2.Replace("  ","");
											
						sLine=sLine.Substring(jqbh+1);
						
						
						// Splits the remainder at each whitespace run into "|"-separated tokens;
						// the last token, with no whitespace after it, gets no "|". The example
						// becomes "*A*B|pcs|2|50|100|13%|13".
						while (sLine.Length>0)
						{
							
							sLine=sLine.TrimStart();
						
							t=false;
							for (k=0;k<sLine.Length;k++)
							{
							
							if (sLine[k].ToString().Trim().Length!=0) 
							{
							sb2=sb2+sLine[k].ToString();
							}
							
							else
							{
								
							
							
								sb2=sb2+"|";
							
								sLine=sLine.Substring(k);
								t=true;
								break;
							}	
							
							}
							if (!t)
							{
								sLine="";
							}

						
						
						}
						if (sb2.Length>0)
						{
							if (St != null) 
							{
							Array.Clear(St,0,St.Length);
							}
							
							id=0;
							St=sb2.TrimEnd('|').Split('|');
							ggxh="";jldw="";wpsl="";wpdj=""; //每行货物先清空，没有的列不沿用上一行
						
						spmc=St[id];
						
						// Columns are read from the right: tax, rate with "%" removed, amount,
						// then the optional price, quantity, unit and spec. In the example these
						// are tax 13, rate 13, amount 100, price 50, quantity 2 and unit pcs, with
						// an empty spec.
						id=St.Length-1;
						 wpse=St[id];
						id=id-1;
						wpslv = St[id];
						wpslv=wpslv.Replace("%",""); //免税等没有%的税率照原样
						id=id-1;
						wpje=St[id];
						id=id-1;
						try
						{
							// When a token is not numeric, it still stays in wpdj, and id is not
							// moved. The same token is then offered as the quantity and then as
							// the unit.
							if (id>0)
							{
							wpdj=St[id];
							Convert.ToDouble(wpdj);
							id=id-1;
							}
						}
						catch 
						{
							
						}
						try
						{
							if (id>0)
							{
							wpsl=St[id];
							Convert.ToDouble(wpsl);
							id=id-1;
							}
						}
						catch 
						{
							
						}
						// id>0 keeps index 0, the name, from being reused as a unit or spec. Rows
						// with fewer than four tokens index out of range.
						if (id>0)
						{
						jldw=St[id];
						id=id-1;
						}
						if (id>0)
						{
						ggxh=St[id];
						id=id-1;
						}	
						wpxx=wpxx+"{\"wpmch\":\""+spmc+"\",\"wpgg\":\""+ggxh+"\",\"wpdw\":\""+jldw+"\",\"wpsl\":\""+wpsl+"\",\"wpdj\":\""+wpdj+"\",\"wpje\":\""+wpje+"\",\"wpshl\":\""+wpslv+"\",\"wpse\":\""+wpse+"\"},";
						}
						}
						
					}
					
					if ((i>spwblabel) && (spwblabel>0))
					{
						//取得价税合计的一行
						m=sLine.IndexOf("价税合计");
						
						
						if (m>=0)  
						{
							jshjlabel=i;
						}
					// The line right after the "价税合计" row holds the seller name. Substring with
					// length 60 throws on shorter lines, and the catch then takes the rest of the
					// line.
					if ((jshjlabel+1)==i)
					{
						m=sLine.IndexOf("称:");
						if (m>=0)
						{
							m=sLine.IndexOf(":");
							try
							{
							xfmc=sLine.Substring(m+1,60);
							}
							catch 
							{
								xfmc=sLine.Substring(m+1);
							}
							
						}
					}
					m=sLine.IndexOf("纳税人识别号:");
					if (m>=0)
					{
							xfsb=sLine.Substring(m+7);
							// The seller's tax ID is the last field needed, so reading stops here.
							break;
					}
					}
				}
				
			}
			finally
			{
			    // The try has no catch: parse exceptions still propagate, but the reader is always
			    // closed first.
			    objReader.Close();
			}
			
			
			jsonfpxx=jsonfpxx+"\"fpdm\":\""+fpdm.Replace(" ","")+"\",";
			jsonfpxx=jsonfpxx+"\"fphm\":\""+	fphm.Replace(" ","")+"\",";
			jsonfpxx=jsonfpxx+"\"kprq\":\""+kprq+"\",";
			jsonfpxx=jsonfpxx+"\"gfdwmch\":\""+gfmc.Replace(" ","")+"\",";
			jsonfpxx=jsonfpxx+"\"gfnsrsbh\":\""+gfsb.Replace(" ","")+"\",";
			jsonfpxx=jsonfpxx+"\"xfdwmch\":\""+xfmc.Replace(" ","")+"\",";
			jsonfpxx=jsonfpxx+"\"xfnsrsbh\":\""+xfsb.Replace(" ","")+"\",";
			// Removes the comma after the last item; when no items were found, the list is empty.
			wpxx=wpxx.TrimEnd(',');
			jsonfpxx=jsonfpxx+"\"wpxxlist\":["+wpxx+"]";
			jsonfpxx+="}";
			
			return jsonfpxx;
		}
		
		//取发票代码信息
		
		public string GetFpxx(string PdfFile)
		{

			string ReturnStr="";
			

			PdfDocument doc = new PdfDocument();
			//加载PDF文档
			
			doc.LoadFromFile(PdfFile);

			//取第一页并提取文本
			PdfPageBase pbase = doc.Pages[0];
			string strtmp = pbase.ExtractText();
			doc.Close();


			string Apath = Application.StartupPath;
			if (File.Exists(Apath + "\\pdftotxt.txt"))
					{
						File.Delete(Apath + "\\pdftotxt.txt");
					}
			string filename1 = Path.GetFullPath(Apath + "\\pdftotxt.txt");
			TextWriter w = new StreamWriter(filename1);
			w.WriteLine(strtmp);
			w.Close();

	
			
			
			

			

			
			string fpdm="";
			string fphm="";
			
			StreamReader objReader = new StreamReader(Apath + "\\pdftotxt.txt");
			int m=0;
			
			ReturnStr="";
			
			try
			{
				while (!objReader.EndOfStream)
				{
					
					string sLine = objReader.ReadLine();
					m=0;
					m=sLine.IndexOf("发票代码:");
					if (m>=0)  
					{
						fpdm=sLine.Substring(m+5,sLine.Length-(m+5));
						// Every code line before the number is appended, so repeated code labels
						// add repeated entries.
						ReturnStr=ReturnStr+fpdm.Replace(" ","")+"|";
						
					}
					m=sLine.IndexOf("发票号码:");
					if (m>=0)  
					{
						fphm=sLine.Substring(m+5,sLine.Length-(m+5));		
						ReturnStr=ReturnStr+fphm.Replace(" ","")+"|";	
						break;
					}
				}
			}
			finally
			{
			    objReader.Close();
			}


			return ReturnStr;
		}
		
		//百度AI 得到token
		public string GetTokenBaiDu(string appkey, string secretkey)
		{
			
		    string strToken="";
			string turl = baiduEndpoint + "/oauth/2.0/token?grant_type=client_credentials&client_id=" + appkey 
			+"&client_secret=" + secretkey;
						
			try
			{
				// Uses the client_credentials grant with the key pair in the query string.
				HttpWebRequest req =(HttpWebRequest)WebRequest.Create(turl);
				req.Method="GET";  
				using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
				{
					StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
					string cc = sr.ReadToEnd();
					sr.Close();
					JObject jsonObj = JObject.Parse(cc);
					// A missing access_token field throws here and is caught below, so every
					// failure returns an empty string.
					strToken=jsonObj["access_token"].ToString();
				}
			}
			catch (Exception ex)
			{
				strToken="";
			}
			return strToken;
			
		}
		
		
		//百度AI 得到文件的base64编码
		
		private static string getFileBase64(string fileName)
		{
            FileStream filestream = new FileStream(fileName, FileMode.Open);
            byte[] arr = new byte[filestream.Length];
            // The whole file is read into memory with one Read call; base64 then grows it by 4/3,
            // so 3 bytes become 4 characters.
            filestream.Read(arr, 0, (int)filestream.Length);
            string base64Str = Convert.ToBase64String(arr);
            filestream.Close();
           
            return base64Str;
		}
		
		
		//百度AI 增值税发票识别
		
		
		public string GetOcrFpBaiDu(string imgfilepath, string appkey, string secretkey)
		{
			// The token is used even when empty; the service then answers with an error_code,
			// which is handled below.
			string strToken=this.GetTokenBaiDu(appkey, secretkey);

			
			string result="";
			string strError="";
			
			
			string url=baiduEndpoint + "/rest/2.0/ocr/v1/vat_invoice?access_token=" + strToken;
           

           // The body is URL-encoded base64, which is pure ASCII, so the system default encoding
           // yields the same bytes as UTF-8.
           Encoding  encoding = Encoding.Default;
           
           	HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
           request.Method = "post";
           request.ContentType = "application/x-www-form-urlencoded";
           request.KeepAlive = true;
			string image =getFileBase64(imgfilepath);

           
			string str = "image=" + HttpUtility.UrlEncode(image);
			try
			{
				byte[] buffer = encoding.GetBytes(str);
				request.ContentLength = buffer.Length;
				request.GetRequestStream().Write(buffer, 0, buffer.Length);
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
				result = reader.ReadToEnd();
				reader.Close();
				response.Close();
				request.Abort();

			}
			catch(Exception ex)
			{
				strError=ex.Message.ToString();
				
			}
           // A transport error or an error_code field both produce {"suess":"NO"} with no other
           // fields.
           JObject jsonObj = (strError != "") ? new JObject() : JObject.Parse(result);
		   result="{";
           if (strError != "" || jsonObj["error_code"] != null)
           {
           		result=result+"\"suess\":\"NO\"" ;
           }
           else
           {
				// Exceptions from here on, such as a missing field or an item array shorter than
				// CommodityName, are not caught and propagate.
				JObject jsonObj2=JObject.Parse(jsonObj["words_result"].ToString());
           		result=result+"\"suess\":\"OK\"," ;
				result=result+"\"fpdm\":\""+jsonObj2["InvoiceCode"].ToString()+"\",";
				result=result+"\"fphm\":\""+jsonObj2["InvoiceNum"].ToString()+"\",";
				string rq=jsonObj2["InvoiceDate"].ToString();
				// Turns the date text "YYYY年MM月DD日" into "YYYY-MM-DD".
				rq=rq.Replace("年", "-");
				rq=rq.Replace("月", "-");
				rq=rq.Replace("日", "");
				result=result+"\"kprq\":\""+rq+"\",";
				result=result+"\"gfnsrsbh\":\""+jsonObj2["PurchaserRegisterNum"].ToString()+"\",";
				result=result+"\"gfdwmch\":\""+jsonObj2["PurchaserName"].ToString()+"\",";
				result=result+"\"xfnsrsbh\":\""+jsonObj2["SellerRegisterNum"].ToString()+"\",";
				result=result+"\"xfdwmch\":\""+jsonObj2["SellerName"].ToString()+"\",";
				string Sresult="";
				JArray CommodityName=JArray.Parse(jsonObj2["CommodityName"].ToString());
				JArray CommodityType = null;
				// An empty CommodityType gives a null array, and every item's spec then becomes
				// "".
				if(jsonObj2["CommodityType"].ToString()!="")
				{
				CommodityType = JArray.Parse(jsonObj2["CommodityType"].ToString());
				}
				JArray CommodityUnit=JArray.Parse(jsonObj2["CommodityUnit"].ToString());
				JArray CommodityNum=JArray.Parse(jsonObj2["CommodityNum"].ToString());
				JArray CommodityPrice=JArray.Parse(jsonObj2["CommodityPrice"].ToString());
				JArray CommodityAmount=JArray.Parse(jsonObj2["CommodityAmount"].ToString());
				JArray CommodityTaxRate=JArray.Parse(jsonObj2["CommodityTaxRate"].ToString());
				JArray CommodityTax=JArray.Parse(jsonObj2["CommodityTax"].ToString());
				
				string spgg="";
				// Items are indexed by position across the parallel arrays, each element holding
				// its text under "word".
				for (int i = 0; i < CommodityName.Count; i++)//i表示数组的编号
				{
					JObject CommodityName2=JObject.Parse(CommodityName[i].ToString());
					JObject CommodityType2 = null;
					if (CommodityType!=null)
					{
					CommodityType2=JObject.Parse(CommodityType[i].ToString());
					spgg=CommodityType2["word"].ToString();
					} else
					{
						spgg="";
					}
					
					JObject CommodityUnit2=JObject.Parse(CommodityUnit[i].ToString());
					JObject CommodityNum2=JObject.Parse(CommodityNum[i].ToString());
					JObject CommodityPrice2=JObject.Parse(CommodityPrice[i].ToString());
					JObject CommodityAmount2=JObject.Parse(CommodityAmount[i].ToString());
					JObject CommodityTaxRate2=JObject.Parse(CommodityTaxRate[i].ToString());
					JObject CommodityTax2=JObject.Parse(CommodityTax[i].ToString());
					
					string shuilv=CommodityTaxRate2["word"].ToString();
					shuilv=shuilv.Replace("%","");
					
					Sresult=Sresult+"{\"wpmch\":\""+CommodityName2["word"].ToString()+"\",\"wpgg\":\""+spgg+"\",\"wpdw\":\""+CommodityUnit2["word"].ToString()+"\",\"wpsl\":\""+CommodityNum2["word"].ToString()+"\",\"wpdj\":\""+CommodityPrice2["word"].ToString()+"\",\"wpje\":\""+CommodityAmount2["word"].ToString()+"\",\"wpshl\":\""+shuilv+"\",\"wpse\":\""+CommodityTax2["word"].ToString()+"\"},";
				}
				Sresult=Sresult.TrimEnd(',');
				
				result=result+"\"wpxxlist\":["+Sresult+"]";
           }
           result+="}";
	       return result;
		}	
		
		//银行电子回单
		
		public  string GetOcrBankSkdBaiDu(string imgfilepath, string appkey, string secretkey)
		{
			string result="";
			string strError="";
			string strToken=this.GetTokenBaiDu(appkey, secretkey);

			//银行电子回单识别
			string url=baiduEndpoint + "/rest/2.0/solution/v1/iocr/recognise/finance";
           
           	
			string image =getFileBase64(imgfilepath);
			
			// Selects the bank receipt template of the finance recognition endpoint; the token
			// travels in the form body here, not in the URL.
			string  templateSign = "bank_receipt";
			

			
			string param = "access_token="+ strToken+"&templateSign="+templateSign+"&image=" + HttpUtility.UrlEncode(image) ;

           	HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.ContentType = "application/x-www-form-urlencoded";
			
			request.Method = "POST";
			request.KeepAlive = true;

    		try
    		{
       			byte[] buffer = Encoding.UTF8.GetBytes(param);
       			request.ContentLength = buffer.Length;
       			request.GetRequestStream().Write(buffer, 0, buffer.Length);
       			HttpWebResponse response = (HttpWebResponse)request.GetResponse();
       			StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
       			result = reader.ReadToEnd();
       			reader.Close();
       			response.Close();
       			request.Abort();
    		}
    		catch(Exception ex)
    		{
				strError=ex.Message.ToString();
    		}
    		
    		string pdah="";
			string je="";
			string rq="";
			string fkhm="";
			string fkbankname="";
			string fkbankzhh="";
			string skhm="";
			string skbankname="";
			string skbankzhh="";
			string dzhdcode="";
			string bz="";
			
			int lab=0;
			
			// Transport errors and a nonzero error_code both give "suess":"NO" with an error text,
			// followed by all fields empty. Success adds no "suess" key at all.
			if (strError != "")
			{
	   		result="{";
			result=result+"\"suess\":\"NO\",\"error\":\""+strError+"\",";
			} else
			{
			JObject jsonObj = JObject.Parse(result);
			result="{";
			
			if (jsonObj["error_code"].ToString()!="0")
			{
				result=result+"\"suess\":\"NO\",\"error\":\""+jsonObj["error_msg"].ToString()+"\",";
			} else
			{
				JObject data=JObject.Parse(jsonObj["data"].ToString());
				JArray ret=JArray.Parse(data["ret"].ToString());
				// Fields are read by fixed positions in ret, from 0 through 13, so the response
				// must hold at least 14 entries in the template's order.
				JObject ret2=JObject.Parse(ret[0].ToString());
				pdah=ret2["word"].ToString();
				lab=pdah.IndexOf("银行");
				if (lab>=0)
				{
					pdah=pdah.Substring(0,pdah.Length-lab-1);
				}
				ret2=JObject.Parse(ret[2].ToString());
				je=ret2["word"].ToString();
					lab=je.IndexOf("CNY");
				if (lab>=0)
				{
					// Drops the first three characters when "CNY" appears anywhere: "CNY1,000.00"
					// becomes "1,000.00".
					je=je.Substring(3,je.Length-3);
				}
				
				ret2=JObject.Parse(ret[3].ToString());
				fkhm=ret2["word"].ToString();
				
				ret2=JObject.Parse(ret[4].ToString());
				fkbankname=ret2["word"].ToString();
				
				ret2=JObject.Parse(ret[5].ToString());
				fkbankzhh=ret2["word"].ToString();
				
				ret2=JObject.Parse(ret[6].ToString());
				bz=ret2["word"].ToString();
				
				ret2=JObject.Parse(ret[8].ToString());
				rq=ret2["word"].ToString();
				rq=rq.Replace("年", "-");
				rq=rq.Replace("月", "-");
				rq=rq.Replace("日", "");
				
				ret2=JObject.Parse(ret[10].ToString());
				skbankname=ret2["word"].ToString();
				
				ret2=JObject.Parse(ret[11].ToString());
				skhm=ret2["word"].ToString();
				
				ret2=JObject.Parse(ret[12].ToString());
				skbankzhh=ret2["word"].ToString();
				
				ret2=JObject.Parse(ret[13].ToString());
				dzhdcode=ret2["word"].ToString();
			}
			}
			// The same field list is written on success and failure, so callers always find every
			// key.
			result=result+"\"je\":\""+je+"\",";
			result=result+"\"fkhm\":\""+fkhm+"\",";
			result=result+"\"fkbankname\":\""+fkbankname+"\",";
			result=result+"\"fkbankzhh\":\""+fkbankzhh+"\",";
			result=result+"\"rq\":\""+rq+"\",";
			result=result+"\"skhm\":\""+skhm+"\",";
			result=result+"\"skbankname\":\""+skbankname+"\",";
			result=result+"\"skbankzhh\":\""+skbankzhh+"\",";
			result=result+"\"remark\":\""+bz+"\",";
			result=result+"\"dzhdcode\":\""+dzhdcode+"\"";
			result+="}";
			return result;
		}	
		
	}
}
