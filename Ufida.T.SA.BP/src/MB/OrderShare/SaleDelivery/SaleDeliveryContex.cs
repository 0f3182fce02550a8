/*
 * Base class for the sale delivery status blocks. It holds the list of enabled block names and a
 * map from block name to display title, and works out each subclass's title from that map.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.EAP.DataStruct;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleDelivery
{
    /// <summary>
    /// 基类
    /// </summary>
    public class SaleDeliveryContex
    {
        /// <summary>
        /// Names of the blocks selected for display; subclasses check it before building a result.
        /// </summary>
        protected IList<string> templateInfo;

        public IList<string> TemplateInfo
        {
            set { templateInfo = value; }
        }

        public Dictionary<string, string> DicShowTilte
        {
            set { dicShowTilte = value; }
        }

        private string showTitle;
        protected string ShowTitle
        {
            get
            {
                if (string.IsNullOrEmpty(showTitle))
                {
                    // The key is the runtime type name with "SaleDelivery" removed, so
                    // SaleDeliveryAuditInfo looks up "AuditInfo".
                    string showTitleString = this.GetType().Name.Replace("SaleDelivery", "");
                    if (dicShowTilte.ContainsKey(showTitleString))
                    {
                        showTitle = dicShowTilte[showTitleString];
                    }
                    else
                    {
                        // A missing key caches an empty string, which IsNullOrEmpty treats as
                        // unset, so the lookup runs again on each read.
                        showTitle = string.Empty;
                    }
                    return showTitle;
                }
                else
                {
                    return showTitle;
                }
            }
        }

        protected Dictionary<string, string> dicShowTilte = new Dictionary<string, string>();
    }
}
