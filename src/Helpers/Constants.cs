/*
 * Holds fixed page and description spacing sizes and wraps each one in a GridLength for grid rows
 * and columns. Every GridLength helper reads its matching int property, so changing one int
 * changes both forms.
 */
using System.Windows;

namespace BitrateTool.Helpers
{
    /// <summary>
    /// Class that contains static readonly variables (so constants) that are used at several places in the project
    /// </summary>
    internal static class Constants
    {
        #region Getter

        /// <summary>
        /// Each getter is expression-bodied: it returns its literal on every read and has no
        /// backing field.
        /// </summary>
        public static int PageTopSpacing => 25;
        public static int PageBottomSpacing => 10;
        public static int PageLeftSpacing => 30;
        public static int PageRightSpacing => 20;
        public static int DescriptionWidth => 360;
        public static int DescriptionLeftSpacing => 10;
        public static int DescriptionRightSpacing => 5;

        #endregion
        #region Calculated Helpers
        
        /// <summary>
        /// new GridLength with one number gives a fixed pixel length, here 25, and a new struct is
        /// built on each read.
        /// </summary>
        public static GridLength PageTopSpacingGridLength => new GridLength(PageTopSpacing);
        public static GridLength PageBottomSpacingGridLength => new GridLength(PageBottomSpacing);
        public static GridLength PageLeftSpacingGridLength => new GridLength(PageLeftSpacing);
        public static GridLength PageRightSpacingGridLength => new GridLength(PageRightSpacing);
        public static GridLength DescriptionWidthGridLength => new GridLength(DescriptionWidth);
        public static GridLength DescriptionLeftSpacingGridLength => new GridLength(DescriptionLeftSpacing);
        public static GridLength DescriptionRightSpacingGridLength => new GridLength(DescriptionRightSpacing);
        
        #endregion
    }
}
