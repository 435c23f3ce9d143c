/*
 * Reads share and client-computer records through the Home Server SDK info class and prints each
 * record's fields to the console, one labeled line per field. The two methods share no state; each
 * builds its own info object, so they can be called in any order.
 */
using System;
using Microsoft.HomeServer.SDK.Interop.v1;
using System.Web.Services.Protocols;
using System.Net;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    internal class Setup
    {
        public Guid ShareGUID = new Guid("F8B4D053-C704-4f1f-BBE4-CC2F02CC9BF0");

        public Setup()
        {
        }

        public void GetShares()
        {
            WHSInfoClass info = new WHSInfoClass();
            System.Array shareData = info.GetShareInfo();
            // The foreach casts each array element to IShareInfo, so an element of another type
            // throws InvalidCastException.
            foreach(IShareInfo entry in shareData)
            {
                System.Console.WriteLine("Name: " + entry.Name);
                System.Console.WriteLine("Description: " + entry.Description);
                // Boolean values print as True or False through string concatenation.
                System.Console.WriteLine("Share Duplicated: " + entry.IsDuplicated);
                System.Console.WriteLine("Media Library: " + entry.MediaConnectEnabled);
                System.Console.WriteLine("Path To Share: " + entry.Path);
            }
        }

        public void GetClientComputers()
        {
            WHSInfoClass info = new WHSInfoClass();
            System.Array computerData = info.GetClientComputerInfo();
            foreach (IComputerInfo entry in computerData)
            {
                System.Console.WriteLine("Computer: {0}", entry.ComputerName);
                System.Console.WriteLine("Description: {0}", entry.Description);
                System.Console.WriteLine("IPAddress: {0}", entry.IPAddress);
                System.Console.WriteLine("IsOnline: {0}", entry.IsOnline);
            }
        }

    }
}
