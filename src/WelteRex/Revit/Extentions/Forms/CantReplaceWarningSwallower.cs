/*
 * Rolls back the Revit transaction during failure preprocessing if any failure message has had
 * three or more resolution attempts, which also shows a dialog, or is the CannotMakeTypeCB family
 * failure; otherwise processing continues.
 */
#nullable enable

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;

namespace WelteRex.Revit.Extentions.Forms;
public class CantReplaceWarningSwallower : IFailuresPreprocessor
{
    public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
    {
        foreach (var fma in failuresAccessor.GetFailureMessages())
        {
            var attemptedResolutions = failuresAccessor.GetAttemptedResolutionTypes(fma);

            // This check runs before the definition check, so a CannotMakeTypeCB message with
            // three or more attempts shows the dialog. The first message that matches ends the
            // loop.
            if (attemptedResolutions.Count >= 3)
            {
                TaskDialog.Show("Error", "Cannot resolve failures - transaction will be rolled back.");
                return FailureProcessingResult.ProceedWithRollBack;
            }

            if (fma.GetFailureDefinitionId() == BuiltInFailures.FamilyFailures.CannotMakeTypeCB)
            {
                return FailureProcessingResult.ProceedWithRollBack;
            }

        }

        // Reached when no message matches, including when there are no messages.
        return FailureProcessingResult.Continue;
    }


}
