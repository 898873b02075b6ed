/*
 * Holds a keyed, versioned and described group of Item objects, and supports lookup by item key,
 * copying and merging. merge overlays another package onto this one. It replaces the header
 * fields, updates items with matching keys in place through copyFrom, and appends copies of the
 * rest.
 */
using System;
using System.Collections.Generic;

namespace Updates
{
    public class Package
    {
        private String _description;
        private String _key;
        private IVersion _version;
        /// <summary>
        /// The constructor creates this list empty, and Items exposes the same list, so callers can
        /// change it directly.
        /// </summary>
        private List<Item> _items;


        public String Key
        {
            get
            {
                return _key;
            }
            set
            {
                this._key = value;
            }
        }

        public IVersion Version
        {
            get
            {
                return _version;
            }
            set
            {
                this._version = value;
            }
        }

        public String Description
        {
            get
            {
                return _description;
            }
            set
            {
                this._description = value;
            }
        }

        public Package()
        {
            _items = new List<Item>();
        }

        public void addItem(Item item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Returns the first item whose Key equals the given key, or null when none matches.
        /// </summary>
        public Item searchItemByKey(string key)
        {
            Item item = null;
            if (_items != null)
                item = _items.Find(delegate (Item it) { return it.Key.Equals(key); });
           
            return item;
        }

        public List<Item> Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// Copies only the header fields and clones the version, so the new package starts with an
        /// empty item list. A null Version throws NullReferenceException.
        /// </summary>
        public Package Clone()
        {
            var pack = new Package
            {
                Key = this.Key,
                Description = this.Description,
                Version = this.Version.Clone(),
            };
            return pack;
        }

        public void merge(Package pack)
        {
            if (pack != null)
            {
                // Header fields are overwritten, not combined. The incoming Version is cloned so
                // the two packages never share one version object, which also requires
                // pack.Version to be non-null.
                this.Key = pack.Key;
                this.Description = pack.Description;
                this.Version = pack.Version.Clone();
                if(pack.Items != null)
                { 
                    foreach (Item it in pack.Items)
                    {
                        // Items are matched by Key. An existing item is updated in place;
                        // otherwise a new Item built from the incoming one is appended, and items
                        // already present here are kept.
                        Item item = this.searchItemByKey(it.Key);
                        if (item != null)
                        {
                            item.copyFrom(it);
                        }
                        else
                        {
                            this.Items.Add(new Item(it));
                        }
                    }
                }
            }
        }
    }

}
