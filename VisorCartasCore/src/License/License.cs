/*
 * Serialisable license record holding the owner's email and ids, the version, type, validity
 * dates, an activation value and the devices bound to the license. getDeviceByKey finds a device
 * by exact key, and copyFrom brings another license's main fields and a separate copy of its
 * devices into this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace VisorCartas.License
{
    [DataContract]
    public class License
    {

        private int id;
        private string email;
        private int userId;
        private Version version;
        private int typeId;
        private DateTime startDate;
        private DateTime endDate;
        private int productId;
        private int activated;
        private List<Device> devices;

        [DataMember]
        public List<Device> Devices
        {
            get { return devices; }
            set { devices = value; }
        }

        [DataMember]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        [DataMember]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }
        [DataMember]
        public int UserId
        {
            get { return userId; }
            set { userId = value; }
        }
        [DataMember]
        public Version Version
        {
            get { return version; }
            set { version = value; }
        }
        [DataMember]
        public int TypeId
        {
            get { return typeId; }
            set { typeId = value; }
        }
        [DataMember]
        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }
        [DataMember]
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }
        [DataMember]
        public int ProductId
        {
            get { return productId; }
            set { productId = value; }
        }
        [DataMember]
        public int Activated
        {
            get { return activated; }
            set { activated = value; }
        }        

        /// <summary>
        /// Returns the first device whose key is equal by ordinal comparison, or null when none
        /// matches; two null keys count as equal. Devices must not be null here.
        /// </summary>
        public Device getDeviceByKey(string key)
        {
            Device device = null;
            foreach (Device devItr in Devices)
            {
                if (string.Equals(devItr.Key, key))
                {
                    device = devItr;
                    break;
                }                
            }
            return device;
        }

        /// <summary>
        /// Starts with an empty device list, so getDeviceByKey can iterate before any devices are
        /// added.
        /// </summary>
        public License()
        {
            Devices = new List<Device>();
        }

        /// <summary>
        /// Copies only Email, Id, ProductId, Version and EndDate; UserId, TypeId, StartDate and
        /// Activated keep their current values. The device list is replaced by new Device objects,
        /// and it is left as it is when the source license has no list.
        /// </summary>
        public void copyFrom(License aLicense)
        {
            this.Email = aLicense.Email;
            this.Id = aLicense.Id;
            this.ProductId = aLicense.ProductId;
            this.Version = aLicense.Version;
            this.EndDate = aLicense.EndDate;
            if (aLicense.Devices != null)
            {
                this.Devices = new List<Device>(aLicense.Devices.Count);
                foreach (Device aDevice in aLicense.Devices)
                {
                    Device device = new Device();
                    device.copyFrom(aDevice);
                    this.Devices.Add(device);
                }
            }
        }
    }
}
