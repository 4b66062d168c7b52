using System;

namespace KitchenParadise.Foundation.Base.Configuration {
    /// <summary>
    /// Tells the editor to fill the named array with the assets beside it. The game only keeps the
    /// name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AutoFillAssetArrayAttribute : Attribute {
        public readonly string arrayName;

        public AutoFillAssetArrayAttribute(string arrayName) {
            this.arrayName = arrayName;
        }
    }
}
