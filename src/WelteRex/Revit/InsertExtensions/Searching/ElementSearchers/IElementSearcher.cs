using Autodesk.Revit.DB;
using WelteRex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;
using WelteRex.Revit.InsertExtensions.Model.Base;
using System;
using System.Collections.Generic;

namespace WelteRex.Revit.InsertExtensions.Searching.ElementSearchers
{
    public interface IElementSearcher
    {
        /// <summary>
        /// The elements around the host that the rule looks for, each with the transform into the
        /// host's model.
        /// </summary>
        IEnumerable<Tuple<Element, Transform>> FindElementsAround(ElementHost elementHost, SDRule rule);
    }
}
