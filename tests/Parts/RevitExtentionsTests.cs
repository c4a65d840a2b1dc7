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

        (TransactionStatus, int, string) Commit(FailureDefinitionId failure)
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                var swallower = new CountedSwallower();
                using var transaction = new Transaction(doc, "Replace");
                transaction.Start();
                transaction.SetFailureHandlingOptions(transaction.GetFailureHandlingOptions().SetFailuresPreprocessor(swallower));
                doc.PostFailure(new FailureMessage(failure));
                return (transaction.Commit(), swallower.Calls, output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        Assert.Equal((TransactionStatus.Committed, 1, ""), Commit(warning));
        // The error is looked at with 0, 1, 2 and then 3 attempted resolutions, which rolls back.
        Assert.Equal((TransactionStatus.RolledBack, 4, "[Error] Cannot resolve failures - transaction will be rolled back." + Environment.NewLine), Commit(error));
        Assert.Equal((TransactionStatus.RolledBack, 1, ""), Commit(BuiltInFailures.FamilyFailures.CannotMakeTypeCB));
    }

    private class CountedSwallower : CantReplaceWarningSwallower, IFailuresPreprocessor
    {
        public int Calls { get; private set; }

        FailureProcessingResult IFailuresPreprocessor.PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            Calls++;
            return PreprocessFailures(failuresAccessor);
        }
    }
}
