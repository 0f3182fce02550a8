// Stand-in for Ufida.T.SCM.Base.DataSource, which no part holds: written from its callers.
using System;



namespace Ufida.T.SCM.Base
{
    public class DataSource
    {
        public static Ufida.T.EAP.Domains.EnumItem TMoblie { get; set; }

        public static dynamic TWEB { get; set; }

        /// <summary>Vouchers that an online shop's connector brought in.</summary>
        public static readonly Ufida.T.EAP.Domains.EnumItem DianShangTong = new Ufida.T.EAP.Domains.EnumItem { Id = "DataSource.DianShangTong", Code = "DianShangTong", Name = "DianShangTong", EnumId = "DataSource" };

        public static Ufida.T.EAP.Domains.EnumItem B2B { get; set; }
    }
}
