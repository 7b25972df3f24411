/*
 * Checks that each OrderStatus converts to its name and back, that an unknown name throws, and
 * that each SaleType has a non-empty name and parses from its enum member name.
 */
using System;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Xunit;

namespace VelroDex.Delivery.Tests
{
    public class OrderStatusTests
    {
        [Fact]
        public void EveryStatusNameReadsBackAsTheSameStatus()
        {
            foreach (OrderStatus status in Enum.GetValues(typeof(OrderStatus)))
                Assert.Equal(status, status.Name().ToOrderStatus());
            Assert.Throws<NotSupportedException>(() => "Open".ToOrderStatus());
        }

        [Fact]
        public void EverySaleTypeHasANameAndReadsBackFromItsMemberName()
        {
            foreach (SaleType saleType in Enum.GetValues(typeof(SaleType)))
            {
                Assert.NotEmpty(saleType.Name());
                // Reading back uses ToString, which gives the member name, not the Name() text.
                Assert.Equal(saleType, saleType.ToString().ToSaleType());
            }
        }
    }
}
