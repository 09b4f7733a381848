// Staged build: compiles src/ in memory against the stand-ins and leaves out, one round at a time, every file
// that has an error, until the rest compiles. Entries whose reason starts with "repeat:" (a class that stands
// twice; one copy is built) are kept as they are. Usage: dotnet run --project build/Stage -- <repo> <refs file> [report]
// With a report file, it writes every error of the whole src/ there instead, and leaves the list alone.
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

var repo = Path.GetFullPath(args[0]);
var src = Path.Combine(repo, "src");
var propsPath = Path.Combine(src, "Staged.props");
var refs = File.ReadAllLines(args[1]).Where(l => l.Trim().Length > 0).Select(l => MetadataReference.CreateFromFile(l.Trim())).ToList();
var kept = XDocument.Load(propsPath).Descendants("StagedOut")
    .Where(e => ((string)e.Attribute("Reason") ?? "").StartsWith("repeat:"))
    .ToDictionary(e => (string)e.Attribute("Include"), e => (string)e.Attribute("Reason"));
var opts = new CSharpParseOptions(LanguageVersion.CSharp7_3);
var trees = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
    .Select(f => Path.GetRelativePath(src, f).Replace('\\', '/'))
    .Where(f => !Regex.IsMatch(f, "(^|/)(obj|bin)/") && !kept.ContainsKey(f)) // also the obj/ of Framework/ and BattleSystem/
    .ToDictionary(f => f, f => CSharpSyntaxTree.ParseText(File.ReadAllText(Path.Combine(src, f)), opts, f));
var reasons = new SortedDictionary<string, string>(StringComparer.Ordinal);
var copt = new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, allowUnsafe: true);
for (int round = 1; ; round++)
{
    var comp = CSharpCompilation.Create("Assembly-CSharp", trees.Values, refs, copt);
    var errs = comp.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error && d.Location.SourceTree != null).ToList();
    var byFile = errs.GroupBy(d => d.Location.SourceTree.FilePath).ToList();
    Console.WriteLine($"round {round}: {trees.Count} files, {errs.Count} errors in {byFile.Count} files");
    if (args.Length > 2)
    {
        File.WriteAllLines(args[2], errs.Select(d => $"{d.Location.SourceTree.FilePath}:{d.Location.GetLineSpan().StartLinePosition.Line + 1}: {d.Id} {d.GetMessage()}"));
        return;
    }
    if (byFile.Count == 0) break;
    foreach (var g in byFile)
    {
        var d = g.First();
        var msg = Regex.Replace(d.GetMessage(), "\\s+", " ");
        reasons[g.Key] = $"{d.Id} line {d.Location.GetLineSpan().StartLinePosition.Line + 1}: {msg}";
        trees.Remove(g.Key);
    }
}
var doc = new XElement("Project", new XComment(" The one list of src/ files that don't compile yet, each with its reason (build/Stage writes it). "),
    new XElement("ItemGroup",
        kept.OrderBy(k => k.Key, StringComparer.Ordinal).Concat(reasons)
            .Select(kv => new XElement("StagedOut", new XAttribute("Include", kv.Key), new XAttribute("Reason", kv.Value.Length > 200 ? kv.Value[..200] : kv.Value)))));
File.WriteAllText(propsPath, doc.ToString() + "\n");
Console.WriteLine($"left out: {kept.Count + reasons.Count} ({kept.Count} repeats), built: {trees.Count}");
