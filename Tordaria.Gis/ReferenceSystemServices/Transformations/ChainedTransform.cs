/*
 * Composes coordinate transforms: each step changes the same coordinate in place, in list order.
 * The chain is invertible only if every step is, and it is 3D if any step is. Its inverse reverses
 * both the order of the steps and the source and target.
 */
using System.Runtime.Serialization;

using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    /// <summary>
    /// Applies the transforms of its list one after another, in list order.
    /// </summary>
    [DataContract(Name = "TRANSFORM")]
    public class ChainedTransform : SRSTransform
    {
        private TransformList _transforms;

        public ChainedTransform()
        {
            _transforms = new TransformList();
        }

        /// <summary>
        /// Source and target are those of the first and the last step.
        /// </summary>
        public ChainedTransform(TransformList transforms)
            : this(transforms[0].Source, transforms[transforms.Count - 1].Target, transforms)
        {
        }

        public ChainedTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, TransformList transforms)
            : base(sourceCS, targetCS)
        {
            // The given list is stored directly, not copied, so later changes to it also change
            // this chain.
            _transforms = transforms;
        }

        [DataMember(Name = "TRANSFORMS")]
        public TransformList CoordinateTransformList
        {
            get { return _transforms; }
            set { _transforms = value; }
        }

        public override bool IsInversible
        {
            get
            {
                // An empty chain has no step that blocks inversion, so it reports true.
                foreach (SRSTransform t in _transforms)
                    if (!t.IsInversible)
                        return false;
                return true;
            }
        }

        /// <summary>
        /// The inverses of the steps, in reverse order.
        /// </summary>
        public override SRSTransform Inverse()
        {
            TransformList tl = new TransformList();
            // Inserting each inverse at the front reverses the order: A, B, C becomes C⁻¹, B⁻¹,
            // A⁻¹.
            foreach (SRSTransform t in _transforms)
                tl.Insert(0, t.Inverse());
            return new ChainedTransform(Target, Source, tl);
        }

        public override Dimension TransformDimension
        {
            get
            {
                // The chain is 3D as soon as one step is 3D; otherwise, including when the list is
                // empty, it is 2D.
                foreach (SRSTransform t in _transforms)
                    if (t.TransformDimension == Dimension.dim3D)
                        return Dimension.dim3D;
                return Dimension.dim2D;
            }
        }

        protected override void transform(ICoordinate coord)
        {
            // Each step receives the output of the step before it, because all of them change the
            // same coord object.
            foreach (SRSTransform t in _transforms)
                t.Transform(coord);
        }

        protected override void updateTransform()
        {
        }

        /// <summary>
        /// A chain has no graph of its own to complete, so it reports true.
        /// </summary>
        protected override bool graphCompleted()
        {
            return true;
        }
    }
}
