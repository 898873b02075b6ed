/*
 * Serialisable record of one device under a license, holding an id, a key and a name. copyFrom
 * overwrites all three from another device, which lets License.copyFrom copy its device list
 * without sharing instances.
 */
using System;
using System.Runtime.Serialization;

namespace VisorCartas.License
{
    [DataContract]
    public class Device
    {
        private int id;
        private String key;
        private String name;

        [DataMember]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        [DataMember]
        public String Key
        {
            get { return key; }
            set { key = value; }
        }

        [DataMember]
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public void copyFrom(Device aDevice)
        {
            this.Id = aDevice.Id;
            this.Key = aDevice.Key;
            this.Name = aDevice.Name;
        }
    }
}
