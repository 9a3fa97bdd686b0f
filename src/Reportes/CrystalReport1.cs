/*
 * Binds the report layout embedded as SendEmailDelay.Reportes.CrystalReport1.rpt to a typed
 * ReportClass, and wraps it in CachedCrystalReport1 so report-source consumers can obtain it
 * through ICachedReport. The report's resource names and flags are fixed in the getters, and their
 * setters ignore any value. Section1 to Section5 reach sections purely by position in
 * ReportDefinition.Sections, so they stay correct only while the layout keeps that order.
 * CreateReport builds a new report instance on each call.
 */
namespace SendEmailDelay.Reportes
{
    
    
    public class CrystalReport1 : global::CrystalDecisions.CrystalReports.Engine.ReportClass
    {
        
        public CrystalReport1()
        {
        }
        
        /// <summary>
        /// The setter is a no-op, so assignments are ignored and the getter keeps returning this
        /// fixed name.
        /// </summary>
        public override string ResourceName
        {
            get
            {
                return "CrystalReport1.rpt";
            }
            set
            {
                // Do nothing
            }
        }
        
        public override bool NewGenerator
        {
            get
            {
                return true;
            }
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Must match the manifest name of the embedded .rpt, which is the default namespace plus
        /// folder plus file name. Moving or renaming the file without updating this string leaves
        /// the report unable to load.
        /// </summary>
        public override string FullResourceName
        {
            get
            {
                return "SendEmailDelay.Reportes.CrystalReport1.rpt";
            }
            set
            {
                // Do nothing
            }
        }


        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section1
        {
            get
            {
                // Index 0 is the first section in designer order. If sections are added, removed
                // or reordered in the layout, these index getters return different sections, or
                // fail for indexes past the end.
                return this.ReportDefinition.Sections[0];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section2
        {
            get
            {
                return this.ReportDefinition.Sections[1];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section3
        {
            get
            {
                return this.ReportDefinition.Sections[2];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section4
        {
            get
            {
                return this.ReportDefinition.Sections[3];
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section5
        {
            get
            {
                // Index 4 requires the layout to have at least five sections.
                return this.ReportDefinition.Sections[4];
            }
        }
    }

    /// <summary>
    ///Represents the strongly typed cached report source.
    ///</summary>
    [global::System.Drawing.ToolboxBitmapAttribute(typeof(global::CrystalDecisions.Shared.ExportOptions), "report.bmp")] 
    public class CachedCrystalReport1 : global::System.ComponentModel.Component, global::CrystalDecisions.ReportSource.ICachedReport
    {
        public CachedCrystalReport1()
            : base()
        {
        }

        /// <summary>
        /// Gets a value indicating whether the report source is cacheable.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            get
            {
                // Reports the source as cacheable, so a caching consumer may keep and reuse
                // instances from CreateReport instead of rebuilding them.
                return true;
            }
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Gets a value indicating whether the report can be shared.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            get
            {
                // False: database logon information is not shared between cached copies of the
                // report.
                return false;
            }
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Gets a value indicating the duration of the cache refresh.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual global::System.TimeSpan CacheTimeOut
        {
            get
            {
                // Uses the library's default cache timeout rather than a report-specific one.
                return global::CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Creates an instance of a report and passes it to the caller as a ReportDocument.
        /// </summary>
        public virtual global::CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
        {
            // Creates a fresh report object on each call; nothing is reused between calls here.
            global::SendEmailDelay.Reportes.CrystalReport1 report = new global::SendEmailDelay.Reportes.CrystalReport1();
            // Copies this component's Site onto the report, so it lives in the same container when
            // placed on a designer surface.
            report.Site = this.Site;
            return report;
        }

        /// <summary>
        /// Gets the customized cache key for the report source object.
        /// </summary>
        /// <param name="request">The request context</param>
        /// <returns>The customized key</returns>
        public virtual string GetCustomizedCacheKey(global::CrystalDecisions.Shared.RequestContext request)
        {
            // Returns null for every request, so no part of the request context adds to a custom
            // cache key.
            string key = null;
            return key;
        }
    }
}
