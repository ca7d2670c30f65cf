/*
 * Derives a purchase amount from the digits in a product's id, which are replaced by the digits in
 * its title when there is a title.
 */
using System.Linq;
using GALMEZA;

namespace GALMEZA.Services.InApp
{
    public static class InAppHelper
    {
        public static int GetValue(UM_InAppProduct product)
        {
            string id = product.id;

            int value = int.Parse(new string(id.Where(char.IsDigit).ToArray()));

            if (!string.IsNullOrEmpty(product.Title))
            {
                string title = Utils.RemoveBracketsInText(product.Title);

                // A title of "Gold 500 (Extra)" becomes "Gold 500", which gives 500; if no digits
                // remain, TryParse sets value to 0.
                int.TryParse(new string(title.Where(char.IsDigit).ToArray()), out value);
            }

            return value;
        }
    }
}
