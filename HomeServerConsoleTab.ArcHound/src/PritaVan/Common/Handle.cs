/*
 * Builds and parses the handshake messages exchanged between software components. A Handle holds a
 * message type, a software family and type, an IP and several text fields. ToString writes them as
 * "TAG:value;" pairs and reverses the whole string, and the string constructor reverses it back
 * and reads the pairs, so one side's ToString output can be passed to the other side's
 * constructor. HandshakeRequest and HandshakeReturn fix the message type to WSREQ and WSRSP, and
 * the receipt classes wrap the parsing constructor. HandshakeReturn also records whether the two
 * sides' families match.
 */
using System;
using PritaVan;

namespace PritaVan.Common
{
    //-----------------------------------------------------
    // A helper class that defines the hand shake mechanisms supported between
    // software systems.
    //-----------------------------------------------------
    public class Handle
    {
        /// <summary>
        /// Handshake phase.
        /// </summary>
        public enum HSType
        {
            HI = 0,
            HEY = 1,
            BYE = 2
        }
        /// <summary>
        /// These values are written as decimal numbers, so WSREQ (0x1F98) appears as 8088 in the
        /// string.
        /// </summary>
        public enum MSType
        {
            NOOP = 1,
            WSREQ = 0x1F98,
            WSRSP = 0x1F99,
            WSNAK = 0x1F9A,

            LCREQ = 0x0D3C,
            LCRSP = 0x0D3D,
            LCNAK = 0x0D3E
        }
        public enum MsgID
        {
            OK = 0,
            INCONSISTENT_SWFAM = 10,
        }
        public enum SWType
        {
            NOOP = 1,
            Client = 1001,
            Server = 1002,
            Service = 1003,
            WebService = 1004
        }
        /// <summary>
        /// DoHandlesAgree and HandshakeReturn compare handles by this family value alone.
        /// </summary>
        public enum SWFam
        {
            NOOP = 1,
            SBS = 100,
            WHS = 200,
            DSK = 300
        }
        enum HandleVersion
        {
            V1 = 1,
            V2 = 2,
        }
        protected Handle.MSType  MSTYP = Handle.MSType.NOOP;
        protected Handle.SWType  SWTYP = Handle.SWType.NOOP;
        protected Handle.SWFam   SWFAM = Handle.SWFam.NOOP;
        protected string         MSG = "";
        /// <summary>
        /// Starts as INCONSISTENT_SWFAM. Only HandshakeReturn sets OK, and only when the families
        /// match.
        /// </summary>
        protected Handle.MsgID   MSGID = Handle.MsgID.INCONSISTENT_SWFAM;
        protected string         IIP = "";
        protected string         SWID = "";
        protected string         SWVER = "";
        protected string         CID = "";
        protected string         CEM = "";
        protected string         LID = "";
        protected string         INSD = "";
        protected string         EXPD = "";

        private bool fValidated;
        private string Key1 = "SOFTWARE\\DorvoVik\\Digital ArcHound\\";
        private string Key2 = "SOFTWARE\\Classes\\Software\\Microsoft\\";
        private string Key3 = "SOFTWARE\\Classes\\.arfx";
        private string stProductKey = "";
        /// <summary>
        /// nDays, dtStamp, the Key fields, stProductKey and fValidated are not read.
        /// </summary>
        private int nDays = 1;
        private DateTime dtStamp = DateTime.Now;
        /// <summary>
        /// nVersionDefault chooses the reader and writer in FromString and ToString.
        /// nVersionNegotiated is the value that travels in the HVER tag.
        /// </summary>
        private Handle.HandleVersion nVersionDefault = Handle.HandleVersion.V1;
        private Handle.HandleVersion nVersionNegotiated = Handle.HandleVersion.V1;

        //-------------------------------------------------------
        // Public methods and properties
        //-------------------------------------------------------
        public Handle(Handle.MSType mt, Handle.SWFam sf, Handle.SWType st, string IP, bool fOK)
        {
            // All other fields keep their initial values; for the text fields these are empty
            // strings, which AddToString later skips.
            MSTYP = mt;
            SWFAM = sf;
            SWTYP = st;
            IIP = IP;

            if (fOK)
            {
            }
        }
        /// <summary>
        /// Read by DoHandlesAgree and HandshakeReturn on the other handle.
        /// </summary>
        public Handle.SWFam Family
        {
            // the family type of this client/server handle
            get { return SWFAM; }
        }
        public Handle.SWType SoftwareType
        {
            // the software type of this client/server handle
            get { return SWTYP;  }
        }
        /// <summary>
        /// Parses a string made by ToString. Tags that are absent keep their initial values, so an
        /// empty string yields NOOP types and empty text fields.
        /// </summary>
        public Handle(string stText)
        {
            // given the string format of a handle, convert into it's data members for use locally
            FromString(stText);
        }

        /// <summary>
        /// Sets no fields, so this handle keeps every initial value: NOOP types and
        /// INCONSISTENT_SWFAM.
        /// </summary>
        public Handle(Client client)
        {
        }

        //-------------------------------------------------------
        /// <summary>
        /// handles are not validated yet, so this always returns false
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        public bool IsValidHandle(Handle handle)
        {
            bool fResult = false;

            return fResult;
        }

        /// <summary>
        /// Only the family is compared. The message type, software type and IP may differ.
        /// </summary>
        public bool DoHandlesAgree(Handle handle)
        {
            bool fResult = false;

            if (handle.Family == this.Family)
            {
                fResult = true;
            }

            return fResult;
        }

        /// <summary>
        /// Scrambles the text in ToStringV1 and unscrambles it in FromStringV1, because reversing
        /// twice restores the original string.
        /// </summary>
        private string Reverse(string strValue)
        {
            char[] charArray = strValue.ToCharArray();
            Array.Reverse(charArray);

            return new string(charArray);
        }
        private string Checksum(string stText)
        {
            // Returns the CRC-CCITT value of the text from CRCTool as a decimal string.
            CRCTool myCRCTool = new CRCTool(CRCTool.CRCCode.CRC_CCITT);

            return myCRCTool.GetCRC(stText).ToString();
        }

        //-------------------------------------------------------
        // Private methods
        //-------------------------------------------------------
        private void FromString(string stText)
        {
            Handle.HandleVersion nFoundVersion = nVersionDefault;

            // nFoundVersion is always V1 here, because nVersionDefault is only set by its
            // initializer. Both branches therefore run FromStringV1, and ToString behaves the same
            // way.
            switch (nFoundVersion)
            {
                case HandleVersion.V1:
                    FromStringV1(stText);
                    break;
                default:
                    FromStringV1(stText);   // for now upgrade to this version
                    break;
            }
        }

        //-------------------------------------------------------
        // Read a string and store into available handle data fields
        //-------------------------------------------------------
        private void FromStringV1(string stText)
        {
            LK myLK = new LK(stText, 1);
            string[] arrViews;
            string[] arrProps;

            // Undoes the reversal from ToStringV1 before splitting. For example, ";1:REVH" becomes
            // "HVER:1;", which splits into "HVER:1" and a trailing empty piece that matches no
            // case.
            stText = Reverse(stText);
            arrViews = stText.Split(new char[] { ';' });
            foreach (string v in arrViews)
            {
                // Each piece is expected to be "TAG:value". Unknown tags are ignored, but a known
                // tag without ':' throws IndexOutOfRangeException when arrProps[1] is read.
                arrProps = v.Split(new char[] { ':' });

                switch (arrProps[0])
                {
                    case "HVER":
                        // int.Parse throws FormatException on a non-numeric value, and that
                        // exception leaves the constructor. Any integer is accepted as an enum
                        // value.
                        nVersionNegotiated = (Handle.HandleVersion)int.Parse(arrProps[1]);
                        break;
                    case "SWTYP":
                        SWTYP = (Handle.SWType)(int.Parse(arrProps[1]));
                        break;
                    case "SWFAM":
                        SWFAM = (Handle.SWFam)(int.Parse(arrProps[1]));
                        break;
                    case "MSTYP":
                        MSTYP = (Handle.MSType)(int.Parse(arrProps[1]));
                        break;
                    case "MSG":
                        MSG = arrProps[1];
                        break;
                    case "IIP":
                        // Unlike the other text tags, IIP is given the whole split array rather
                        // than arrProps[1].
                        IIP = Client.ReconstituteIP(arrProps);
                        break;
                    case "SWID":
                        SWID = arrProps[1];
                        break;
                    case "SWVER":
                        SWVER = arrProps[1];
                        break;
                    case "CID":
                        CID = arrProps[1];
                        break;
                    case "CEM":
                        CEM = arrProps[1];
                        break;
                    case "LID":
                        LID = arrProps[1];
                        break;
                    case "INSD":
                        INSD = arrProps[1];
                        break;
                }
            }
        }

        //-------------------------------------------------------
        // Convert a filled handle into string format for transit to another computer
        //-------------------------------------------------------
        public override string ToString()
        {
            string stHandle = "";
            Handle.HandleVersion nFoundVersion = nVersionDefault;

            switch (nFoundVersion)
            {
                case HandleVersion.V1:
                    stHandle = ToStringV1();
                    break;
                default:
                    stHandle = ToStringV1();    // for now default to this version
                    break;
            }
            return stHandle;
        }

        //-------------------------------------------------------
        // ToStringV1 used to Write a local handle into a string
        //-------------------------------------------------------
        private string ToStringV1()
        {
            string stHandle = "";
            // Enums are written as ints, so the reader can cast the parsed number back to the same
            // enum.
            string stHVER = ((int)nVersionNegotiated).ToString();
            string stMSTYP = ((int)MSTYP).ToString();
            string stSWTYP = ((int)SWTYP).ToString();
            string stSWFAM = ((int)SWFAM).ToString();

            // Tags are written in a fixed order. HVER V1, MSTYP WSREQ, SWTYP Client and SWFAM WHS
            // give "HVER:1;MSTYP:8088;SWTYP:1001;SWFAM:200;" before reversal. The reader does not
            // depend on this order.
            stHandle += AddToString("HVER", stHVER);
            stHandle += AddToString("MSTYP", stMSTYP);
            stHandle += AddToString("SWTYP", stSWTYP);
            stHandle += AddToString("SWFAM", stSWFAM);
            stHandle += AddToString("MSG", MSG);
            stHandle += AddToString("IIP", IIP);
            stHandle += AddToString("SWID", SWID);
            stHandle += AddToString("SWVER", SWVER);
            stHandle += AddToString("CID", CID);
            stHandle += AddToString("CEM", CEM);
            stHandle += AddToString("LID", LID);
            stHandle += AddToString("INSD", INSD);

            stHandle = Reverse(stHandle);

            return stHandle;
        }

        private string AddToString(string stTag, string stValue)
        {
            string stNewString = "";

            // A null or empty value adds nothing, so empty fields are absent from the string and
            // keep their initial values when parsed.
            if (stValue != null && stValue.Length > 0)
            {
                stNewString = string.Format("{0}:{1};", stTag, stValue);
            }

            return stNewString;
        }
    }

    public class HandshakeRequest : Handle
    {
        /// <summary>
        /// Fixes the message type to WSREQ. The family, software type and IP come from the caller.
        /// </summary>
        public HandshakeRequest(Handle.SWFam fam, Handle.SWType type, string IP) : 
            base(Handle.MSType.WSREQ, fam, type, IP, true)
        {

        }

        //-------------------------------
        public override string ToString()
        {
            return (base.ToString());
        }
    }
    public class HandshakeRequestReceipt : Handle
    {
        public HandshakeRequestReceipt(string stText) : base(stText)
        {
        }

        //-------------------------------
        public bool Validate(string IP, Handle.SWFam fam)
        {
            // True only when both the IP string (exact, case-sensitive) and the family equal the
            // values parsed from the received text.
            return (IP == IIP && fam == SWFAM);
        }
        public override string ToString()
        {
            return (base.ToString());
        }
    }

    //-------------------------------
    public class HandshakeReturn : Handle
    {
        public HandshakeReturn(Handle.SWFam fam, Handle.SWType type, string IP, Handle oldHandle) : 
            base(Handle.MSType.WSRSP, fam, type, IP, true)
        {
            // oldHandle is the handle received from the other side. If the families differ, MSGID
            // records INCONSISTENT_SWFAM.
            if (fam == oldHandle.Family)
            {
                MSGID = Handle.MsgID.OK;
            }
            else
            {
                MSGID = Handle.MsgID.INCONSISTENT_SWFAM;
            }
        }

        //-------------------------------
        public override string ToString()
        {
            return (base.ToString());
        }
    }
    public class HandshakeReturnReceipt : Handle
    {
        /// <summary>
        /// Parses a returned handle string through the base string constructor and checks nothing
        /// further.
        /// </summary>
        public HandshakeReturnReceipt(string stResponse) : base(stResponse)
        {
        }

        //-------------------------------
        public override string ToString()
        {
            return (base.ToString());
        }
    }
}
