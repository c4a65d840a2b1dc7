/*
 * Holds the Revit element ids and preview bitmap that describe what a tree node stands for, as a
 * plain mutable record with no logic of its own.
 */
using System.Drawing;

using Autodesk.Revit.DB;

namespace WelteRex.Revit.Extentions.Common.Controls
{
    public class TreeNodeTagInfo
    {
        private ElementId _categoryId = null;

        private Bitmap _previewImage = null;

        private ElementId _typeId = null;

        private ElementId _familyId = null;



        /// <summary>
        /// This overload leaves the family id null, so FamilyId stays null until it is set.
        /// </summary>
        public TreeNodeTagInfo(ElementId catId, ElementId typeId, Bitmap image)
        {
            _categoryId = catId;
            _typeId = typeId;
            _previewImage = image;
        }

        public TreeNodeTagInfo(ElementId catId, ElementId famId, ElementId typeId, Bitmap image)
        {
            _categoryId = catId;
            _typeId = typeId;
            _familyId = famId;
            _previewImage = image;
        }

        public ElementId TypeId
        {
            get => _typeId;
            set => _typeId = value;
        }

        public ElementId FamilyId
        {
            get => _familyId;
            set => _familyId = value;
        }

        public Bitmap PreviewImage
        {
            get => _previewImage;
            set => _previewImage = value;
        }

        public ElementId CategoryId
        {
            get => _categoryId;
            set => _categoryId = value;
        }

        /// <summary>
        /// Kept apart from PreviewImage: nothing here sets it from whether the bitmap is null, and
        /// it starts as false.
        /// </summary>
        public bool NoImage
        {
            get;
            set;
        }
    }
}
