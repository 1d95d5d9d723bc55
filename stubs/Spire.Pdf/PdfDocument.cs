// Stand-in for Spire.PDF, which the registry here does not serve: only what src/ calls.
// A page's text comes from Debian's poppler-utils, `pdftotext -layout`, so it keeps its columns
// as runs of spaces.
using System.Diagnostics;
using System.Text;

namespace Spire.Pdf
{
	public class PdfDocument
	{
		public PdfPageCollection Pages { get; private set; }

		public void LoadFromFile(string fileName)
		{
			Pages = new PdfPageCollection(fileName);
		}

		public void Close()
		{
			Pages = null;
		}
	}

	public class PdfPageCollection
	{
		private readonly string fileName;

		internal PdfPageCollection(string fileName)
		{
			this.fileName = fileName;
		}

		public PdfPageBase this[int index]
		{
			get { return new PdfPageBase(fileName, index + 1); }
		}
	}

	public class PdfPageBase
	{
		private readonly string fileName;
		private readonly int pageNumber;

		internal PdfPageBase(string fileName, int pageNumber)
		{
			this.fileName = fileName;
			this.pageNumber = pageNumber;
		}

		public string ExtractText()
		{
			ProcessStartInfo info = new ProcessStartInfo("pdftotext", "-layout -enc UTF-8 -f " + pageNumber + " -l " + pageNumber + " \"" + fileName + "\" -")
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				StandardOutputEncoding = Encoding.UTF8
			};
			using (Process process = Process.Start(info))
			{
				string text = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return text;
			}
		}
	}
}
