/*
 * Reads hardware identifiers of the local machine through WMI. GetMainDiskSerialNumber returns the
 * drive letter and volume serial of the first fixed logical disk, and ToString returns the same.
 * Value asks the identifier helpers for the first readable property of several WMI classes:
 * processor, BIOS, disk drive, baseboard, video controller and the first IP-enabled network
 * adapter. It concatenates those strings in a fixed order and folds them with pack into eight
 * digit characters. GetAllDiskInfo formats every logical disk as readable text.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Microsoft.Win32;

namespace PritaVan.Common
{
    public class Fingerprint
    {
        /// <summary>
        /// Generates a GUID identifier; nothing is written to the registry.
        /// </summary>
        /// <returns>Always false.</returns>
        public bool WriteGuidToRegistry()
        {
            bool fOK = false;
            string stGUID = Guid.NewGuid().ToString();
            return fOK;
        }
        public override string ToString()
        {
            // Returns the disk-based identifier, not the hashed Value.
            return GetMainDiskSerialNumber();
        }

        /// <summary>
        /// Get volume serial number
        /// </summary>
        /// <returns></returns>
        public string GetMainDiskSerialNumber()
        {
            string volumeSerial = "";
            try
            {
                // Queries the local machine by name. Any WMI failure, such as the service being
                // unavailable or access being denied, is swallowed by the empty catch so the
                // method always reaches its fallback.
                ConnectionOptions conn = new ConnectionOptions();
                ManagementScope scope = new ManagementScope("\\\\" + Environment.MachineName, conn);
                ObjectQuery query = new ObjectQuery("select VolumeSerialNumber,Name from Win32_LogicalDisk where DriveType=3");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                ManagementObjectCollection queryCollection = searcher.Get();
                foreach (ManagementObject mo in queryCollection)
                {
                    // The first disk with a non-empty name wins: name "C:" with serial "1A2B3C4D"
                    // gives "C1A2B3C4D".
                    if (mo["Name"].ToString().Length > 0)
                    {
                        volumeSerial += mo["Name"].ToString().ToUpper().Replace(":", "");
                        volumeSerial += mo["VolumeSerialNumber"].ToString().ToUpper();
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            if (volumeSerial.Length == 0)
            {
                // When nothing was read, the method returns a fixed constant instead, so the
                // result is never empty.
                volumeSerial = "CD0A09081";
            }
            return volumeSerial;
        }
        /// <summary>
        /// Get WMI provider info for all installed disks
        /// </summary>
        /// <returns>Name, volume name, file system, size, free space, description and serial of each disk</returns>
        public string GetAllDiskInfo()
        {
            //Make List of all Instance's of the Win32_LogicalDisk 
            ManagementClass dirs = new ManagementClass("Win32_LogicalDisk");
            // No try/catch here, so WMI errors reach the caller. Convert.ToString turns missing
            // property values into empty text.
            ManagementObjectCollection drives = dirs.GetInstances();
            string ret = "";
            //Write out the data in Win32_LogicalDisk 
            foreach (ManagementObject queryObj in drives)
            {
                ret += "Name                 : " + Convert.ToString(queryObj["Name"]) + Environment.NewLine;
                ret += "VolumeName           : " + Convert.ToString(queryObj["VolumeName"]) + Environment.NewLine;
                ret += "FileSystem           : " + Convert.ToString(queryObj["FileSystem"]) + Environment.NewLine;
                ret += "Size                 : " + Convert.ToString(queryObj["Size"]) + Environment.NewLine;
                ret += "FreeSpace            : " + Convert.ToString(queryObj["FreeSpace"]) + Environment.NewLine;
                ret += "Description          : " + Convert.ToString(queryObj["Description"]) + Environment.NewLine;
                ret += "VolumeSerialNumber   : " + Convert.ToString(queryObj["VolumeSerialNumber"]) + Environment.NewLine;
                ret += Environment.NewLine;
            }
            return ret;
        }

        /// <summary>
        /// Computes a hash value of the system fingerprint from CPU, BIOS,
        /// disk, motherboard, video and network card identifiers.
        /// </summary>
        /// <returns>8-char string hash of system fingerprint</returns>
        public string Value()
        {
            // The order of the parts is part of the hash: reordering them or changing any one part
            // changes the eight-character result.
            return pack(cpuId() + biosId() + diskId() + baseId() + videoId() + macId());
        }

        /// <summary>
        /// Considers only instances whose wmiMustBeTrue property prints as "True". A property that
        /// cannot be read raises an exception inside the try, which is caught, and the loop moves
        /// on to the next instance; with no match the result is "".
        /// </summary>
        private string identifier(string wmiClass, string wmiProperty, string wmiMustBeTrue)
        {
            string result = "";
            ManagementClass mc = new ManagementClass(wmiClass);
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                if (mo[wmiMustBeTrue].ToString() == "True")
                {					//Only get the first one
                    if (result == "")
                    {
                        try
                        {
                            result = mo[wmiProperty].ToString();
                            break;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the property of the first instance where it can be read, or "" when there is
        /// none.
        /// </summary>
        private string identifier(string wmiClass, string wmiProperty)
        {
            string result = "";
            ManagementClass mc = new ManagementClass(wmiClass);
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                //Only get the first one
                if (result == "")
                {
                    try
                    {
                        result = mo[wmiProperty].ToString();
                        break;
                    }
                    catch
                    {
                    }
                }
            }
            return result;
        }
        private string cpuId()
        {
            //Uses first CPU identifier available in order of preference
            //Don't get all identifiers, as very time consuming
            string retVal = identifier("Win32_Processor", "UniqueId");
            // Fallback chain: UniqueId, then ProcessorId, then Name, then Manufacturer.
            // MaxClockSpeed is appended only when neither of the first two was found.
            if (retVal == "") //If no UniqueID, use ProcessorID
            {
                retVal = identifier("Win32_Processor", "ProcessorId");
                if (retVal == "") //If no ProcessorId, use Name
                {
                    retVal = identifier("Win32_Processor", "Name");
                    if (retVal == "") //If no Name, use Manufacturer
                    {
                        retVal = identifier("Win32_Processor", "Manufacturer");
                    }
                    //Add clock speed for extra security
                    retVal += identifier("Win32_Processor", "MaxClockSpeed");
                }
            }
            return retVal;
        }
        //BIOS Identifier
        private string biosId()
        {
            // Six properties of the first BIOS instance in a fixed order; any missing one
            // contributes "".
            return identifier("Win32_BIOS", "Manufacturer")
            + identifier("Win32_BIOS", "SMBIOSBIOSVersion")
            + identifier("Win32_BIOS", "IdentificationCode")
            + identifier("Win32_BIOS", "SerialNumber")
            + identifier("Win32_BIOS", "ReleaseDate")
            + identifier("Win32_BIOS", "Version");
        }
        //Main physical hard drive ID
        private string diskId()
        {
            // Four properties of the first disk drive instance, concatenated in this order.
            return identifier("Win32_DiskDrive", "Model")
            + identifier("Win32_DiskDrive", "Manufacturer")
            + identifier("Win32_DiskDrive", "Signature")
            + identifier("Win32_DiskDrive", "TotalHeads");
        }
        //Motherboard ID
        private string baseId()
        {
            // Four properties of the first baseboard instance, concatenated in this order.
            return identifier("Win32_BaseBoard", "Model")
            + identifier("Win32_BaseBoard", "Manufacturer")
            + identifier("Win32_BaseBoard", "Name")
            + identifier("Win32_BaseBoard", "SerialNumber");
        }
        //Primary video controller ID
        private string videoId()
        {
            // Driver version followed by name of the first video controller instance.
            return identifier("Win32_VideoController", "DriverVersion")
            + identifier("Win32_VideoController", "Name");
        }
        //First enabled network card ID
        private string macId()
        {
            // MAC of the first adapter whose IPEnabled is True.
            return identifier("Win32_NetworkAdapterConfiguration",
                "MACAddress", "IPEnabled");
        }

        //Make an 8 char string only out of string
        private string pack(string text)
        {
            // Weighted sum: each character's code times its 1-based position. "AB" gives 65*1 +
            // 66*2 = 197, padded to "19700000000" and cut to "19700000". Empty text gives
            // "00000000". In the default unchecked context a very long text can wrap the int
            // negative, adding a leading '-' to the result.
            string retVal;
            int sum = 0;
            int nLen = 0;
            char[] val = text.ToCharArray();
            foreach (char c in val)
            {    
                nLen++;
                sum = sum + (int)c * nLen;
            }

            retVal = sum.ToString() + "00000000";
            return retVal.Substring(0,8);
        }
    }
}
