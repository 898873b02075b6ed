/*
 * Models one node in a tree of charts mirrored from disk. Folder nodes hold child charts through
 * addChart or addCharts, which also set each child's Parent, while leaf nodes name a single file.
 * FullPath is either set directly or rebuilt by walking Parent links up to the owning pack.
 * updateStatus checks the disk and stores a status, and the ChartStatus getter can then override a
 * folder's stored value when all of its children agree on Updated or Old.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;


namespace VisorCartas.Charts
{
    public class Chart
    {
        private string name;
        private String fullPath;
        private List<Chart> list;
        /// <summary>
        /// Shared by all charts; every constructor call replaces it with a new comparator instance.
        /// </summary>
        public static AlphanumComparatorFast comparator;

        public ChartsPack Pack { get; set; }
        public string File { get; set; }
        public String Path { get; set; }
        public string Url { get; set; }
        public Airport Airport { get; set; }
        public Chart Parent { get; set; }
        public ChartStatus chartStatus { get; set; }
        public DateTime Date { get; set; }

        /// <summary>
        /// For a folder, reports Updated only when every child reports Updated, and Old only when
        /// every child reports Old, recursing through the children's own getters. Any mix, such as
        /// one Updated and one Old child, falls back to the stored value, as does an empty or
        /// missing child list.
        /// </summary>
        public ChartStatus ChartStatus {
            get
            {
                ChartStatus status = chartStatus;
                if (getCharts() != null && getCharts().Count > 0)
                {
                    if (getCharts().FindAll(chart => chart.ChartStatus == ChartStatus.Updated)
                            .Count == getCharts().Count)
                    {
                        status = ChartStatus.Updated;
                    }
                    else if (getCharts().FindAll(chart => chart.ChartStatus == ChartStatus.Old)
                            .Count == getCharts().Count)
                    {
                        status = ChartStatus.Old;
                    }
                }
                return status;
            }
            set
            {
                chartStatus = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public string FullPath
        {
            get
            {
                // A value set through the setter or the constructor wins over the derived path.
                if (fullPath != null)
                {
                    return fullPath;
                }
                String path = "";
                // Prepends each ancestor name followed by a separator, so a chart under folder
                // LEMD in a pack at ./cartas yields ./cartas/LEMD/ (trailing separator included)
                // before any source path is added.
                for (Chart parent = Parent; parent != null; parent = parent.Parent)
                {
                    path = parent.Name + System.IO.Path.DirectorySeparatorChar + path;
                }
                if (Pack != null)
                {
                    path = Pack.Path + System.IO.Path.DirectorySeparatorChar + path;
                    // A pack path that begins with a dot is taken as relative and gets the source
                    // path in front when one is set. This reads Pack.Source, so the pack needs a
                    // source at this point.
                    if (Pack.Path.StartsWith(".") && Pack.Source.SourcePath != null)
                    {
                        path = Pack.Source.SourcePath + System.IO.Path.DirectorySeparatorChar + path;
                    }
                }
                return path;
            }
            set
            {
                fullPath = value;
            }
        }

        public List<Chart> getCharts()
        {
            return list;
        }

        public void addChart(Chart chart)
        {
            // The child list is created lazily, so getCharts returns null for a chart that never
            // had children, and updateStatus and the ChartStatus getter read that null as a leaf.
            if (list == null)
            {
                list = new List<Chart>();
            }
            chart.Parent = this;
            list.Add(chart);
        }

        public void addCharts(IEnumerable<Chart> someCharts)
        {
            if (list == null)
            {
                list = new List<Chart>();
            }
            foreach(Chart chart in someCharts)
            {
                chart.Parent = this;
                list.Add(chart);
            }
        }

        public Chart()
        {
            ChartStatus = ChartStatus.New;
            comparator = new AlphanumComparatorFast();
        }

        public Chart(string aName) : this()
        {
            this.Name = aName;
        }

        public Chart(string aName, string aPath, string aFile) : this(aName)
        {
            this.FullPath = aPath;
            this.File = aFile;
        }

        /// <summary>
        /// For folders the stored FullPath is the containing directory, so the folder's own
        /// directory is FullPath plus Name; leaves combine FullPath with File instead.
        /// </summary>
        public void updateStatus()
        {
            if (getCharts() != null)
            {
                DirectoryInfo dir = new DirectoryInfo(System.IO.Path.Combine(FullPath, Name));
                if (dir.Exists)
                {
                    ChartStatus = ChartStatus.Exists;
                }
                else
                {
                    ChartStatus = ChartStatus.New;
                }
            }
            else
            {
                string filePath = System.IO.Path.Combine(FullPath, File);
                FileInfo file = new FileInfo(filePath);
                if (file.Exists)
                {
                    // A file created at or after the index creation date counts as Updated, and an
                    // older one as Old. This needs Pack, its Source and the source's Index all to
                    // be set.
                    if (file.CreationTime >= Pack.Source.Index.CreationDate)
                    {
                        ChartStatus = ChartStatus.Updated;
                    }
                    else
                    {
                        ChartStatus = ChartStatus.Old;
                    }
                }
                else
                {
                    ChartStatus = ChartStatus.New;
                }
            }
        }

    }

}
