using System;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// A FastView object can contain record contents, markup instructions, and a working area. The content can be
    /// loaded and edited within Noah. Each FastView has an internal lock state and owner property that can be
    /// determined and manipulated by implicit and explicit locking calls.
    /// </summary>
    /// <remarks>
    /// FastView objects ownership is purely recorded by way of a string. No other special considerations need to be
    /// made when this object is created or deleted outside of the standard ownership involved with processing an
    /// event (or not).  See the corresponding interface (IFastView) for a more complete description of each method.
    /// </remarks>
    public class FastView : NoahObjectBase
    {
        private DateTime _CreateDate;
        private DateTime _LastModifiedDate;
        private int _Version;
        private FastViewDataFormat _Format;
        private byte[] _Data;

        /// <summary>
        /// The FastView of an action that has none.
        /// </summary>
        internal static readonly FastView Empty = new FastView();

        /// <summary>Initializes a new instance of the <see cref="FastView"/> class.</summary>
        public FastView()
        {
        }

        /// <summary>
        /// Copies field by field, but the Id from the base class is not copied, so the new object
        /// keeps Id zero. Data is the same array reference, so changing bytes in one object shows
        /// in the other.
        /// </summary>
        internal FastView(FastView clone)
        {
            this._CreateDate       = clone._CreateDate;
            this._LastModifiedDate = clone._LastModifiedDate;
            this._Version          = clone._Version;
            this._Format           = clone._Format;
            this._Data             = clone._Data;
        }

        /// <summary>
        /// CreateDate, LastModifiedDate and Version are set only inside the assembly; modules can
        /// read them but not change them.
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            internal set { _CreateDate = value; }
        }

        public DateTime LastModifiedDate
        {
            get { return _LastModifiedDate; }
            internal set { _LastModifiedDate = value; }
        }

        public int Version
        {
            get { return _Version; }
            internal set { _Version = value; }
        }

        public FastViewDataFormat Format
        {
            get { return _Format; }
            set { _Format = value; }
        }

        /// <summary>
        /// The array is returned and stored by reference, with no copy and no null check.
        /// </summary>
        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        internal static FastViewDataFormat ConvertToMAPIDataFormat(ClientIF.FastViewDataFormat ncDataFormat)
        {
            // Zero is only a starting value. Every path either assigns a mapped member or throws.
            FastViewDataFormat mapiDataFormat = 0;
            switch (ncDataFormat)
            {
                case ClientIF.FastViewDataFormat.FastViewDataFormatD116:
                    mapiDataFormat = FastViewDataFormat.D116;
                    break;
                case ClientIF.FastViewDataFormat.FastViewDataFormatD116S:
                    mapiDataFormat = FastViewDataFormat.D116S;
                    break;
                case ClientIF.FastViewDataFormat.FastViewDataFormatD116U:
                    mapiDataFormat = FastViewDataFormat.D116U;
                    break;
                // Any client value outside the three listed formats, including values added to
                // that enum later, throws a plain Exception with no message.
                default:
                    throw new Exception(); // We should never reach this point.
            }
            return mapiDataFormat;
        }

        /// <summary>
        /// Maps in the opposite direction to ConvertToMAPIDataFormat, one-to-one; both switches
        /// must list the same three formats.
        /// </summary>
        internal static ClientIF.FastViewDataFormat ConvertToNCDataFormat(FastViewDataFormat ncDataFormat)
        {
            ClientIF.FastViewDataFormat mapiDataFormat = 0;
            switch (ncDataFormat)
            {
                case FastViewDataFormat.D116:
                    mapiDataFormat = ClientIF.FastViewDataFormat.FastViewDataFormatD116;
                    break;
                case FastViewDataFormat.D116S:
                    mapiDataFormat = ClientIF.FastViewDataFormat.FastViewDataFormatD116S;
                    break;
                case FastViewDataFormat.D116U:
                    mapiDataFormat = ClientIF.FastViewDataFormat.FastViewDataFormatD116U;
                    break;
                // A module-side value outside the three mapped members, such as a cast integer,
                // throws here.
                default:
                    throw new Exception(); // We should never reach this point.
            }
            return mapiDataFormat;
        }
    }
}
