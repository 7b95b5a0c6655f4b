/*
 * Exercises IniControl's static methods against a fresh INI file for every test, asserting exact
 * file text, lookup case rules and when read methods fall back to their defaults. xUnit builds a
 * new instance for each test, so the constructor makes a private temporary directory and Dispose
 * removes it. The ini path is only a name, and no file exists until a test writes one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace IniFiles.Tests
{
	// One test a job of ../shared/JOBS.md, each on its own temporary INI file.
	public class IniControlTests : IDisposable
	{
		/// <summary>
		/// A random name under the temp path gives each test its own directory, so tests never
		/// share a file.
		/// </summary>
		private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private readonly string ini;

		public IniControlTests()
		{
			Directory.CreateDirectory(dir);
			// The file is not created here, and IsExistChecksAndCreates depends on it being absent
			// at first.
			ini = Path.Combine(dir, "test.ini");
		}

		public void Dispose()
		{
			// A recursive delete also removes test.ini and any other file a test created in the
			// directory.
			Directory.Delete(dir, true);
		}

		[Fact]
		public void HostsOnAForm()
		{
			var control = new IniControl();
			bool loaded = false;
			control.Load += (s, e) => loaded = true;
			var form = new Form();
			form.Controls.Add(control);
			// Load has fired by the time Show returns, and closing a shown modeless form disposes
			// it along with its child controls, which the next lines assert.
			form.Show();
			Assert.True(loaded);
			form.Close();
			Assert.True(control.IsDisposed);
		}

		[Fact]
		public void IsExistChecksAndCreates()
		{
			Assert.False(IniControl.IsExist(ini, false));
			Assert.False(File.Exists(ini));
			Assert.True(IniControl.IsExist(ini, true));
			Assert.Equal(0, new FileInfo(ini).Length);
			Assert.True(IniControl.IsExist(ini, false));
			// A create request fails, rather than making folders, when the parent directory is
			// missing.
			Assert.False(IniControl.IsExist(Path.Combine(dir, "missing", "a.ini"), true));
		}

		[Fact]
		public void WritesAndReadsStrings()
		{
			Assert.True(IniControl.WriteString("Main", "name", "first", ini));
			Assert.True(IniControl.WriteString("Main", "name", "Grüße 你好", ini));
			Assert.Equal("Grüße 你好", IniControl.ReadString("Main", "name", "def", ini));
			Assert.Equal("def", IniControl.ReadString("Main", "other", "def", ini));
			Assert.Equal("def", IniControl.ReadString("Other", "name", "def", ini));
			// The exact text shows that rewriting a key replaces its value in place under a single
			// header, with "\n" line endings and the non-ASCII text read back intact.
			Assert.Equal("[Main]\nname=Grüße 你好\n", File.ReadAllText(ini));
			Assert.False(IniControl.WriteString("Main", "name", "v", Path.Combine(dir, "missing", "a.ini")));
		}

		[Fact]
		public void WritesAndReadsIntegers()
		{
			Assert.True(IniControl.WriteInteger("Main", "count", -42, ini));
			Assert.Equal(-42, IniControl.ReadInteger("Main", "count", 7, ini));
			Assert.Equal(7, IniControl.ReadInteger("Main", "other", 7, ini));
			IniControl.WriteString("Main", "text", "12abc", ini);
			// "12abc" yields the default, so the whole value must parse and a numeric prefix is
			// not enough.
			Assert.Equal(7, IniControl.ReadInteger("Main", "text", 7, ini));
		}

		[Fact]
		public void WritesAndReadsBools()
		{
			Assert.True(IniControl.WriteBool("Main", "on", true, ini));
			Assert.True(IniControl.WriteBool("Main", "off", false, ini));
			Assert.True(IniControl.ReadBool("Main", "on", false, ini));
			Assert.False(IniControl.ReadBool("Main", "off", true, ini));
			Assert.True(IniControl.ReadBool("Main", "other", true, ini));
			IniControl.WriteString("Main", "upper", "TRUE", ini);
			// "TRUE" counts as true, so the comparison ignores case.
			Assert.True(IniControl.ReadBool("Main", "upper", false, ini));
			IniControl.WriteString("Main", "yes", "yes", ini);
			// "yes" is not read as true.
			Assert.False(IniControl.ReadBool("Main", "yes", false, ini));
		}

		[Fact]
		public void ListsSectionsInFileOrder()
		{
			Assert.Empty(IniControl.ReadSections(ini));
			File.WriteAllText(ini, "; comment\n[Zeta]\na=1\n\n[Alpha]\n[Mid]\nb=2\n");
			// Comment and blank lines are skipped, and the sections come back in file order,
			// unsorted.
			Assert.Equal(new[] { "Zeta", "Alpha", "Mid" }, IniControl.ReadSections(ini).Cast<string>());
		}

		[Fact]
		public void ListsKeysValuesAndBoth()
		{
			File.WriteAllText(ini, "[Other]\nx=0\n[Main]\n; note\n  Beta = two words  \nalpha=1\n\nbare\n[Last]\ny=9");
			// "main" finds [Main], so section names ignore case. Keys are trimmed, and a bare line
			// with no '=' still counts as a key.
			Assert.Equal(new[] { "Beta", "alpha", "bare" }, IniControl.ReadKeys("main", ini).Cast<string>());
			// A key with no '=' gets the default, while values are trimmed but keep their inner
			// spaces.
			Assert.Equal(new[] { "two words", "1", "def" }, IniControl.ReadValues("Main", "def", ini).Cast<string>());
			var all = IniControl.ReadAll("Main", "def", ini);
			Assert.Equal(new Dictionary<string, string> { { "Beta", "two words" }, { "alpha", "1" }, { "bare", "def" } }, all);
			Assert.Empty(IniControl.ReadKeys("Missing", ini));
		}

		[Fact]
		public void ChecksAKeyExists()
		{
			IniControl.WriteString("Net", "Port", "80", ini);
			Assert.True(IniControl.IsExistsKey("Net", "Port", ini));
			// Key names are matched case-sensitively, unlike section names.
			Assert.False(IniControl.IsExistsKey("Net", "port", ini));
			Assert.False(IniControl.IsExistsKey("Net", "Host", ini));
			Assert.False(IniControl.IsExistsKey("Other", "Port", ini));
		}

		[Fact]
		public void DeletesAKeyOrASection()
		{
			File.WriteAllText(ini, "[A]\nk1=1\nk2=2\nk3=3\n\n[B]\nk2=b\n[C]\nc=3\n");
			Assert.True(IniControl.DeleteKey("A", "k2", ini));
			Assert.Equal(new[] { "k1", "k3" }, IniControl.ReadKeys("A", ini).Cast<string>());
			Assert.Equal("b", IniControl.ReadString("B", "k2", "", ini));
			Assert.True(IniControl.EraseSection("B", ini));
			Assert.Equal(new[] { "A", "C" }, IniControl.ReadSections(ini).Cast<string>());
			// Deleting k2 in [A] leaves the k2 in [B] alone. Erasing [B] removes its header and
			// keys up to the next header, but keeps the blank line that belonged to [A].
			Assert.Equal("[A]\nk1=1\nk3=3\n\n[C]\nc=3\n", File.ReadAllText(ini));
		}

		[Fact]
		public void UpdateFileLeavesWrittenValuesOnDisk()
		{
			IniControl.WriteString("Main", "key", "value", ini);
			IniControl.UpdateFile(ini);
			Assert.Equal("[Main]\nkey=value\n", File.ReadAllText(ini));
		}
	}
}
