/*
 * Exposes two static, lazily created Structure instances, one behind LinkModel and one behind
 * HostModel, each shared by every caller in the process. Every read of Data refreshes Model from
 * MapCollection.GetLine_InfoParameter with a fixed key.
 */
using EvtaRia;
using Autodesk.Revit.DB;
using GalriDor.Forms;
using System;
using System.Windows;
using System.Xml.Serialization;

namespace GalriDor.Common
{
    [Serializable()]
    public class LinkModel
    {
        static Structure _data;
        public static Structure Data
        {
            get
            {
                if (_data == null)
                    _data = new Structure();
                // Runs on every read, not only on creation, so a Model set by a caller is replaced
                // at the next get.
                _data.Model = MapCollection.GetLine_InfoParameter(7429);
                return _data;
            }
            // Assigning null makes the next get create a fresh Structure.
            set { _data = value; }
        }
    }

    [Serializable()]
    public class HostModel
    {
        static Structure _data;
        public static Structure Data
        {
            get
            {
                if (_data == null)
                    _data = new Structure();
                _data.Model = MapCollection.GetLine_InfoParameter(7410);
                return _data;
            }
            set { _data = value; }
        }
    }
}
