/*
 * Runs one text utility, chosen by the tool's Target: SHA-256 hashing, Base64 encoding or
 * decoding, or JSON pretty-printing. Both commands call Run, and the decode flag matters only for
 * base64. Malformed input produces an error message in Output rather than an exception.
 */
using System.Security.Cryptography; using System.Text; using System.Text.Json; using DALTATIA.Models; namespace DALTATIA.ViewModels; public sealed class UtilityViewModel:Observable{readonly ToolDefinition tool;string input="",output="";public UtilityViewModel(ToolDefinition tool){this.tool=tool;RunCommand=new(_=>Run(false));DecodeCommand=new(_=>Run(true));}
public string Input{get=>input;set{input=value;Changed(nameof(Input));}} public string Output{get=>output;private set{output=value;Changed(nameof(Output));}} public string Title=>tool.Name; public bool IsBase64=>tool.Target=="base64";public RelayCommand RunCommand{get;} public RelayCommand DecodeCommand{get;}
void Run(bool decode){
// Inputs over one million characters are rejected before any work is done.
try{if(Input.Length>1_000_000){Output="Entrée limitée à 1 000 000 caractères.";return;}
// The decoder is built to throw on invalid bytes, so Base64 that decodes to invalid UTF-8 raises
// DecoderFallbackException and reaches the catch. For example, "aGk=" decodes to "hi". Only the
// three listed exception types are caught.
Output=tool.Target switch{
"sha256"=>Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Input))).ToLowerInvariant(),
"base64"=>decode?new UTF8Encoding(false,true).GetString(Convert.FromBase64String(Input)):Convert.ToBase64String(Encoding.UTF8.GetBytes(Input)),
"json"=>FormatJson(Input),
_=>"Outil inconnu."};}catch(Exception ex)when(ex is FormatException or JsonException or DecoderFallbackException){Output="Entrée invalide : "+ex.Message;}}
/// <summary>
/// Nesting deeper than 64 levels fails to parse with a JsonException, which Run reports as invalid
/// input.
/// </summary>
static string FormatJson(string text){using var document=JsonDocument.Parse(text,new JsonDocumentOptions{MaxDepth=64});return JsonSerializer.Serialize(document.RootElement,new JsonSerializerOptions{WriteIndented=true});}}
