/*
 * Holds one detected peak or valley: the apex, the begin and end points, the left and right
 * inflection points, the second derivative and the polarity. The constructor is internal, so only
 * code in this assembly can create one. All values are fixed at construction, apart from the
 * public Polarity field.
 */
namespace Agilent.LabDeviceToolkit.Analysis {
    public class Peak {
        public double X { get; private set; }

        public double Y { get; private set; }

        public double XBegin { get; private set; }

        public double YBegin { get; private set; }

        public double XEnd { get; private set; }

        public double YEnd { get; private set; }

        public double XInflectionPointLeft { get; private set; }

        public double YInflectionPointLeft { get; private set; }

        public double XInflectionPointRight { get; private set; }

        public double YInflectionPointRight { get; private set; }

        public double SecondDerivative { get; private set; }

        public double PeakWidth { get; private set; }

        /// <summary>
        /// Unlike the coordinates, this is a public field, so any caller can reassign it.
        /// </summary>
        public Math.PeakPolarity Polarity;

        internal Peak(double x, double y, double xBegin, double yBegin, double xEnd, double yEnd, double xInflectionPointLeft, double yInflectionPointLeft, double xInflectionPointRight, double yInflectionPointRight, double secondDerivative, Math.PeakPolarity polarity) {
            this.X = x;
            this.Y = y;
            this.XBegin = xBegin;
            this.YBegin = yBegin;
            this.XEnd = xEnd;
            this.YEnd = yEnd;
            this.XInflectionPointLeft = xInflectionPointLeft;
            this.YInflectionPointLeft = yInflectionPointLeft;
            this.XInflectionPointRight = xInflectionPointRight;
            this.YInflectionPointRight = yInflectionPointRight;
            this.SecondDerivative = secondDerivative;
            // Width is measured along x from begin to end; XBegin 2.5 and XEnd 7.0 give 4.5.
            this.PeakWidth = (this.XEnd - this.XBegin);
            this.Polarity = polarity;
        }

    }
}
