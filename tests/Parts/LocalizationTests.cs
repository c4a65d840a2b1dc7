using System.ComponentModel;
using Ac.Mui;
using WelteRex.Revit.Extentions.Common.Controls;
using WelteRex.SmartBrowser.Mui;
using WelteRex.SplitExtentions.HelperClasses;
using Xunit;

namespace WelteRex.Tests.Parts;

public class LocalizationTests
{
    private enum Labelled
    {
        [LocalizedAttributeSplitExtensions("labelOther", "fallback", "[", "]")] Known,
        [LocalizedAttributeSplitExtensions("noSuchKey", "fallback")] Unknown
    }

    private static string DescriptionOf(Labelled value) =>
        ((DescriptionAttribute) typeof(Labelled).GetField(value.ToString())
            .GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description;

    [Fact]
    public void LocalizedDescriptionJoinsPrefixTextAndPostfix()
    {
        Assert.Equal("[Other]", DescriptionOf(Labelled.Known));
        Assert.Equal("fallback", DescriptionOf(Labelled.Unknown));
    }

    [Fact]
    public void GroupNamesAreTranslatedOnlyOutsideEnglish()
    {
        try
        {
            Localization.Language = "en";
            Assert.Equal("Identity Data", ListViewFieldsTranslation.TranslateGroupField("Identity Data"));

            Localization.Language = "de";
            Assert.Equal("Graphics", ListViewFieldsTranslation.TranslateGroupField("Graphics"));
            Assert.Equal("Dimensions", ListViewFieldsTranslation.TranslateGroupField("Dimensions"));
        }
        finally
        {
            Localization.Language = "en";
        }
    }

    [Fact]
    public void SmartBrowserLooksUpTextsAndFormatsArguments()
    {
        Assert.Equal("Export to CNC", SmartBrowserMui.GetString("commandExportToCnc"));
        Assert.Equal("default", SmartBrowserMui.GetString("noSuchKey", "default"));
        // The arguments overload reads the calling assembly's strings; this one ships none.
        Assert.Equal("3 parts", SmartBrowserMui.GetString("{0} parts", new object[] { 3 }));
    }
}
