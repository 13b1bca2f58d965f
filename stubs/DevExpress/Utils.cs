// Stands in for the DevExpress WinForms controls (DevExpress.Utils): enums and the image collection.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True }

    public enum HorzAlignment { Default, Center }

    public enum FormatType { None, Numeric, DateTime, Custom }

    /// <summary>How a value is shown as text: a .NET format string such as "p2" for the value's type.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";

        public string GetDisplayText(object value)
        {
            if (value == null || value is System.DBNull) return "";
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString) && value is System.IFormattable formattable)
                return formattable.ToString(FormatString, System.Globalization.CultureInfo.CurrentCulture);
            return value.ToString();
        }
    }

    /// <summary>Serialized images of an ImageCollection, as the designer stores them in the .resx.</summary>
    public sealed class ImageCollectionStreamer
    {
    }

    /// <summary>Images of an ImageCollection, each one with a key name.</summary>
    public class ImageCollectionImages
    {
        private readonly List<Image> images = new List<Image>();
        private readonly List<string> keys = new List<string>();

        /// <summary>Names the image at index. Missing art (no image stream) gets a blank placeholder image.</summary>
        public void SetKeyName(int index, string name)
        {
            while (images.Count <= index)
            {
                images.Add(new Bitmap(16, 16));
                keys.Add(null);
            }
            keys[index] = name;
        }
    }

    /// <summary>Image list shared by the controls of a form.</summary>
    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection() { }
        public ImageCollection(IContainer container) { container?.Add(this); }

        public ImageCollectionStreamer ImageStream { get; set; }
        public ImageCollectionImages Images { get; } = new ImageCollectionImages();

        public void BeginInit() { }
        public void EndInit() { }
    }
}
