using System.Windows.Forms;
using Autodesk.Revit.DB;
using WelteRex.Revit.Extentions.Calculate.Heating;
using WelteRex.Revit.Extentions.Common.Controls;
using WelteRex.Revit.Extentions.Forms;
using Xunit;

namespace WelteRex.Tests.Parts;

public class RevitExtentionsTests
{
    [Fact]
    public void RadiatorSymbolInfoNamesSymbolPowerAndLength()
    {
        var doc = new Document();
        new Element(doc);
        var symbol = new FamilySymbol(doc);

        Assert.Equal("symbolId=3;Power=1500;Length=1.25", new RadiatorSymbolInfo(symbol, 1500, 1.25).ToString());
    }

    [Fact]
    public void SortingByDefaultIndexRestoresTheDefaultOrder()
    {
        var rows = new List<ListViewFieldsOrderListClass>
        {
            new(new ListViewItem("Width"), 0, 2, true),
            new(new ListViewItem("Mark"), 1, 0, false),
            new(new ListViewItem("Length"), 2, 1, true)
        };

        rows.Sort(new ListViewItemSorterForDefaultIndexes());

        Assert.Equal(new[] { "Mark", "Length", "Width" }, rows.Select(r => r.clone.Text));
    }

    [Fact]
    public void FailuresRollBackAfterThreeAttemptsOrWhenATypeCannotBeMade()
    {
        var doc = new Document();
        var warning = new FailureDefinitionId(Guid.NewGuid());
        var error = new FailureDefinitionId(Guid.NewGuid());
        FailureDefinition.CreateFailureDefinition(warning, FailureSeverity.Warning, "warning");
        FailureDefinition.CreateFailureDefinition(error, FailureSeverity.Error, "error");

        TransactionStatus Commit(FailureDefinitionId failure, out string shown)
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                using var transaction = new Transaction(doc, "Replace");
                transaction.Start();
                transaction.SetFailureHandlingOptions(transaction.GetFailureHandlingOptions()
                    .SetFailuresPreprocessor(new CantReplaceWarningSwallower()));
                doc.PostFailure(new FailureMessage(failure));
                return transaction.Commit();
            }
            finally
            {
                Console.SetOut(console);
                shown = output.ToString();
            }
        }

        Assert.Equal(TransactionStatus.Committed, Commit(warning, out var shown));
        Assert.Equal("", shown);

        Assert.Equal(TransactionStatus.RolledBack, Commit(error, out shown));
        Assert.Contains("Cannot resolve failures", shown);

        Assert.Equal(TransactionStatus.RolledBack, Commit(BuiltInFailures.FamilyFailures.CannotMakeTypeCB, out shown));
        Assert.Equal("", shown);
    }
}
