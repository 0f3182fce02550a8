using System;
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.BE;
using Ufida.T.SA.BP;
using Ufida.T.SA.BP.Credit;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Xunit;

namespace Tests
{
    /// <summary>006: sales business logic (the parts of it that compile: see the README).</summary>
    public class Part006Tests
    {
        [Fact]
        public void OrderSharingSignsItsRequestsWithHmacSha1()
        {
            Assert.Equal("DE7C9B85B8B78AA6BC8A7A36F70A90701C9DB4D9",
                HMACHelper.Encryption("The quick brown fox jumps over the lazy dog", "key"));
        }

        [Fact]
        public void TheRebuildCreditPageReachesTheCreditOccupancyBP()
        {
            ICreditOccupancyService service = ServiceFactory.getService<ICreditOccupancyService>();

            Assert.IsType<CreditOccupancyBP>(service);
        }

        [Fact]
        public void TheImportsTaxRateCheckRefusesARateAboveOne()
        {
            IImportCheck check = new TaxRateCheck();
            var errors = new List<Exception>();
            var invoice = new SaleInvoiceDTO
            {
                SaleInvoiceDetails = new List<SaleInvoiceDetailDTO>
                {
                    new SaleInvoiceDetailDTO { Code = "0", TaxRate = 0.13m },
                    new SaleInvoiceDetailDTO { Code = "1", TaxRate = 1.13m }
                }
            };

            check.Check(invoice, errors);

            BusinessException refused = Assert.IsType<BusinessException>(Assert.Single(errors));
            Assert.Equal("SA04076", refused.ErrorCode);
        }

        [Fact]
        public void LowestPriceControlLeavesGiftsReturnsAndShopLinesOut()
        {
            var bp = new SALowestPriceControlBP();

            Assert.False(bp.IsNotNeedLowestPriceControl(new SaleOrderDetailDTO { Quantity = 2 }));
            Assert.True(bp.IsNotNeedLowestPriceControl(new SaleOrderDetailDTO { Quantity = 2, IsPresent = true }));
            Assert.True(bp.IsNotNeedLowestPriceControl(new SaleOrderDetailDTO { Quantity = -2 }));

            var shopLine = new SaleOrderDetailDTO { Quantity = 2 };
            shopLine.SetFieldValue("DataSource", DataSource.DianShangTong);
            Assert.True(bp.IsNotNeedLowestPriceControl(shopLine));
        }
    }
}
