/*
 * Carries the product an event refers to, exposing it read-only through ProductObj once it has
 * been set by the constructor.
 */
using System;
using Agilent.IQ.MELDANO;

namespace Agilent.IQ.MELDANOInvoker
{
    public class ProductEventArgs : EventArgs
    {
        private Product product;

        public Product ProductObj
        {
            get { return product; }
        }

        public ProductEventArgs(Product pObject)
        {
            product = pObject;
        }
    }

}
