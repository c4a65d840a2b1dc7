using System.Globalization;

namespace WelteRex.CncWood.Service.CncDataFormat
{
    /// <summary>
    /// One machining operation on a component or a layer, in millimetres and degrees. ToString
    /// writes its line: the command, a space, the fields its type uses separated by commas, ';'.
    /// </summary>
    public class ComponentOperation
    {
        public ComponentOperationType OperationType { get; set; }

        public int ReferenceSide { get; set; }
        public int Index { get; set; }
        public int ControlIndex { get; set; }
        public int NailingToolIndex { get; set; }
        public int S { get; set; }

        public double lx { get; set; }
        public double ly { get; set; }
        public double lz { get; set; }
        public double lx1 { get; set; }
        public double ly1 { get; set; }
        public double lz1 { get; set; }
        public double t { get; set; }
        public double tz { get; set; }
        public double ty { get; set; }
        public double xb { get; set; }
        public double R { get; set; }
        public double D { get; set; }
        public double Interval { get; set; }
        public double AlphaAngle { get; set; }
        public double TiltAngle { get; set; }
        public double RotationAngle { get; set; }

        public WUPArcType ArcType { get; set; }

        /// <summary>The whole line of a TXT operation.</summary>
        public string Txt { get; set; }

        public override string ToString()
        {
            switch (OperationType)
            {
                case ComponentOperationType.TXT:
                    return Txt;
                case ComponentOperationType.PSGRef:
                    return Line("PSG", ReferenceSide);
                case ComponentOperationType.PAFRef:
                    return Line("PAF", ReferenceSide);
                case ComponentOperationType.PSG:
                case ComponentOperationType.PSF:
                case ComponentOperationType.PML:
                    return Line(OperationType.ToString(), ReferenceSide);
                case ComponentOperationType.PP:
                    return Line("PP", lx, ly, lz, t, ControlIndex, TiltAngle);
                case ComponentOperationType.PPXYDepth:
                    return Line("PP", lx, ly, lz, t);
                case ComponentOperationType.KB:
                    return Line("KB", lx, ly, lz, R, (int)ArcType, tz, ControlIndex, TiltAngle);
                case ComponentOperationType.SG:
                    return Line("SG", lx, ly, lz, tz, AlphaAngle, TiltAngle, ReferenceSide, Index, RotationAngle, S);
                case ComponentOperationType.NR:
                    return Line("NR", lx, ly, lz, lx1, ly1, lz1, Interval, NailingToolIndex);
                case ComponentOperationType.NRYA:
                    return Line("NRYA", lx, ly, lz, lx1, ly1, Interval, NailingToolIndex, t);
                case ComponentOperationType.FRY:
                case ComponentOperationType.FRZ:
                    return Line(OperationType.ToString(), lx, xb, ty, tz);
                case ComponentOperationType.MP:
                    return Line("MP", R, lx, ly, lz, tz, ControlIndex);
                case ComponentOperationType.D:
                    return Line("D", D, lx, ly, lz, tz, ControlIndex);
                case ComponentOperationType.UMR:
                    return Line("UMR", R, lx, ly, lz, tz, ControlIndex);
                case ComponentOperationType.MPL:
                    return Line("MPL", lx, ly, lx1, ly1, ReferenceSide, ControlIndex);
                case ComponentOperationType.BOX:
                case ComponentOperationType.BOXMin:
                    return Line("BOX", D, lx, ly, tz);
                case ComponentOperationType.BOY:
                case ComponentOperationType.BOYMin:
                    return Line("BOY", D, lx, ly, tz);
                case ComponentOperationType.BOZ:
                case ComponentOperationType.BOZMin:
                    return Line("BOZ", D, lx, ly, tz);
                default:
                    return Line(OperationType.ToString(), lx, ly, lz);
            }
        }

        /// <summary>A point reached along an arc.</summary>
        public bool IsArcPPOperation()
        {
            return OperationType == ComponentOperationType.KB;
        }

        private static string Line(string command, params object[] fields)
        {
            return command + " " + string.Join(",", fields.Select(f => Convert.ToString(f, CultureInfo.InvariantCulture))) + ";";
        }
    }
}
