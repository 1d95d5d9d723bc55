using System;
using System.IO;
using System.Threading.Tasks;
using HwCloudLibrary;
using Xunit;

// HwComClass keeps its state in static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ObsTests : IDisposable
{
	const string Nsrsbh = "91110108MA01ABCDEF";
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own root.
	/// </summary>
	readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
	readonly string bucket;
	readonly HwComClass com = new HwComClass();

	public ObsTests()
	{
		bucket = Path.Combine(root, "store", HwComClass.bucketName);
		Directory.CreateDirectory(bucket);
		HwComClass.endpoint = new Uri(Path.Combine(root, "store")).AbsoluteUri;
	}

	public void Dispose()
	{
		Directory.Delete(root, true);
	}

	string Local(string name, int size)
	{
		string path = Path.Combine(root, name);
		byte[] data = new byte[size];
		// Seeding with the size makes the bytes depend only on the size, so files of different
		// sizes differ.
		new Random(size).NextBytes(data);
		File.WriteAllBytes(path, data);
		return path;
	}

	string Stored(string folder, string name, int size)
	{
		string path = Path.Combine(bucket, Nsrsbh, folder, name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		// The local copy keeps the same name, so a later Local call with that name and another
		// size overwrites it with different bytes.
		File.Copy(Local(name, size), path, true);
		return path;
	}

	[Fact]
	public void UpMainFileStoresEachFlagInItsFolder()
	{
		string file = Local("a.bak", 1000);
		string[] folders = { "backdb", "backdzzb", "backimg" };
		// Flags 1, 2 and 3 go to backdb, backdzzb and backimg, in that order.
		for (int flag = 1; flag <= 3; flag++)
		{
			Assert.Equal("OK", com.UpMainFile(file, Nsrsbh, flag.ToString()));
			Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(bucket, Nsrsbh, folders[flag - 1], "a.bak")));
		}
	}

	[Fact]
	public void UpMainFileIntoMissingBucketNamesNoSuchBucket()
	{
		Directory.Delete(bucket);
		Assert.Contains("NoSuchBucket", com.UpMainFile(Local("a.bak", 10), Nsrsbh, "1"));
	}

	[Fact]
	public void DownMainFileReplacesTheFileAtThePath()
	{
		string stored = Stored("backdzzb", "b.bak", 300);
		// This file is 20 bytes against the stored 300, so equal contents afterwards show that the
		// download replaced the file.
		string path = Local("b.bak", 20);
		Assert.Equal("OK", com.DownMainFile(path, Nsrsbh, "2"));
		Assert.Equal(File.ReadAllBytes(stored), File.ReadAllBytes(path));
		Assert.StartsWith("错误代码：NoSuchKey ", com.DownMainFile(Path.Combine(root, "c.bak"), Nsrsbh, "2"));
	}

	[Fact]
	public void DeleteObjectRemovesOneObject()
	{
		string stored = Stored("backimg", "a.bak", 10);
		string other = Stored("backimg", "b.bak", 10);
		Assert.Equal("OK", com.DeleteObject("a.bak", Nsrsbh, "3"));
		Assert.False(File.Exists(stored));
		Assert.True(File.Exists(other));
	}

	[Fact]
	public void DeleteObjectSRemovesEachListedObject()
	{
		string a = Stored("backdb", "a.bak", 10), b = Stored("backdb", "b.bak", 10), c = Stored("backdb", "c.bak", 10);
		// Names are separated by |, with a trailing one, and c.bak is not listed, so it must
		// survive.
		Assert.Equal("OK", com.DeleteObjectS("a.bak|b.bak|", Nsrsbh, "1"));
		Assert.False(File.Exists(a) || File.Exists(b));
		Assert.True(File.Exists(c));
	}

	[Fact]
	public void UpMainFileOfTenMegabytesGoesThroughTheWindow()
	{
		string file = Local("big.bak", 10 * 1024 * 1024);
		Assert.Equal("OK", com.UpMainFile(file, Nsrsbh, "1"));
		Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(bucket, Nsrsbh, "backdb", "big.bak")));
	}

	// The window must close on failure too, or ShowDialog never returns.
	string DownMainFileProessWithin30s(string path)
	{
		Task<string> call = Task.Run(() => com.DownMainFileProess(path, Nsrsbh, "1"));
		// Thirty seconds bounds the wait, so a hang fails the test instead of stalling the run.
		Assert.True(call.Wait(30000), "DownMainFileProess hangs");
		return call.Result;
	}

	[Fact]
	public void DownMainFileProessReplacesTheFileOrNamesNoSuchKey()
	{
		string stored = Stored("backdb", "d.bak", 3 * 1024 * 1024);
		string path = Local("d.bak", 20);
		Assert.Equal("OK", DownMainFileProessWithin30s(path));
		Assert.Equal(File.ReadAllBytes(stored), File.ReadAllBytes(path));
		Assert.StartsWith("错误代码：NoSuchKey ", DownMainFileProessWithin30s(Path.Combine(root, "e.bak")));
	}
}
