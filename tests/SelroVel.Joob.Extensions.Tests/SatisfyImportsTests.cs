/*
 * Runs its job in the host domain, where a SatisfyImports instance composes the test plug-in from
 * the Extensions folder, and each assertion checks a result that the plug-in's exports are coded
 * to give.
 */
using SelroVel.Joob.Extensions;
using Xunit;

public class SatisfyImportsTests
{
    [Fact]
    public void PluginInExtensionsFolderIsComposed() => JoobHost.Run(PluginInExtensionsFolderIsComposedJob);

    private static void PluginInExtensionsFolderIsComposedJob()
    {
        var imports = new SatisfyImports();

        Assert.True(imports.IsSecurityApplied());
        Assert.True(imports.IsUserValid("alice", "secret", out var authority));
        Assert.Equal("TestAuthority", authority);
        Assert.False(imports.IsUserValid("alice", "wrong", out _));
        Assert.Equal(2, imports.ActionConfirmationCallback(3, "a.dat", null, 0));
        Assert.True(imports.IsDevelopmentSecurityUserInfo("alice", "secret"));
    }
}
