/*
 * Checks how ToolService loads tools and routes them, and runs the three utilities through
 * UtilityViewModel. Run sets the input, executes the run or decode command and returns the output.
 * Sandbox records what the system is asked to open.
 */
using DALTATIA.Models;
using DALTATIA.Services;
using DALTATIA.ViewModels;

namespace DALTATIA.Tests;

public class ToolTests
{
    static ToolDefinition Tool(string target) => new ToolService().Load().Single(t => t.Target == target);

    static string Run(string target, string input, bool decode = false)
    {
        var utility = new UtilityViewModel(Tool(target)) { Input = input };
        (decode ? utility.DecodeCommand : utility.RunCommand).Execute(null);
        return utility.Output;
    }

    [Fact]
    public void LoadGivesTheThreeUtilitiesAndTheLinks()
    {
        var tools = new ToolService().Load();
        // Order sorts the targets, so the check does not depend on their order in tools.json.
        Assert.Equal(["base64", "json", "sha256"], tools.Where(t => t.Kind == "Utility").Select(t => t.Target).Order());
        Assert.Contains(tools, t => t.Kind == "Link");
    }

    [Fact]
    public void OpenHandsUtilitiesOnAndOpensALinkOnlyAfterYes()
    {
        var service = new ToolService();
        ToolDefinition? utility = null;
        service.Open(Tool("json"), new Dialogs(), t => utility = t);
        Assert.Equal("json", utility?.Target);

        var link = service.Load().First(t => t.Kind == "Link");
        // After a no answer nothing may open; the half-second wait gives a launched process time
        // to record something.
        service.Open(link, new Dialogs(false), _ => Assert.Fail("a link is no utility"));
        Thread.Sleep(500);
        Assert.True(Sandbox.NothingOpened());
        service.Open(link, new Dialogs(), _ => Assert.Fail("a link is no utility"));
        Assert.Equal(link.Target, Sandbox.Opened());
    }

    [Fact]
    public void UtilitiesHashEncodeDecodeAndIndent()
    {
        Assert.Equal("5e4a1f04f7f924d7805c3bd44c665a46c42ccbc551e6da7787c6a4df92eac171", Run("sha256", "daltatia"));
        Assert.Equal("w4l0w6k=", Run("base64", "Été"));
        Assert.Equal("Été", Run("base64", "w4l0w6k=", decode: true));
        // Indentation is two spaces, and lines end with Environment.NewLine.
        Assert.Equal(string.Join(Environment.NewLine, "{", "  \"a\": [", "    1", "  ]", "}"), Run("json", "{\"a\":[1]}"));
    }

    [Theory]
    [InlineData("base64", "pas du base64!", true)]
    [InlineData("base64", "/w==", true)] // the byte 0xFF is not UTF-8
    [InlineData("json", "{\"a\":", false)]
    [InlineData("json", "deep", false)]
    public void UtilitiesRefuseInvalidInput(string target, string input, bool decode)
    {
        // Builds 65 nested arrays, which the json utility must refuse.
        if (input == "deep") input = new string('[', 65) + new string(']', 65);
        Assert.StartsWith("Entrée invalide : ", Run(target, input, decode));
    }

    [Fact]
    public void UtilitiesRefuseInputOverAMillionCharacters()
    {
        Assert.Equal("Entrée limitée à 1 000 000 caractères.", Run("sha256", new string('a', 1_000_001)));
        // The limit is inclusive: exactly one million characters is still hashed, giving 64 hex
        // characters.
        Assert.Equal(64, Run("sha256", new string('a', 1_000_000)).Length);
    }
}
