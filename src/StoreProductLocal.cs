/*
 * Holds a product whose title, description and price are fixed strings supplied at construction,
 * plus a public SMS pay code, and returns them unchanged through the StoreProduct overrides.
 */
using System;
using UnityEngine;

/// <summary>
/// Simulated StoreProduct with a fixed title, description, price and SMS pay code.
/// </summary>
class StoreProductLocal : StoreProduct
{
    private string _title;
    private string _description;
    private string _price;
    /// <summary>
    /// Public and writable, unlike the other values, and not exposed through any StoreProduct
    /// override.
    /// </summary>
    public string smsPayCode;

    /// <summary>
    /// The SKU goes to the base constructor; smsPaycode defaults to an empty string when omitted.
    /// </summary>
    public StoreProductLocal(string sku, string title, string description, string price,string smsPaycode = "") : base(sku)
    {
		_title = title;
        _description = description;
        _price = price;
        smsPayCode = smsPaycode;
    }

    /// <summary>
    /// The loaded title, localized in the currently set language.
    /// </summary>
    public override String Title
    {
        get
        {
            // Stored text is returned as given, so a later language change does not reach an
            // existing product.
            return _title;
        }
    }

    /// <summary>
    /// The loaded description, localized in the currently set language.
    /// </summary>
    public override String Description
    {
        get
        {
            return _description;
        }
    }

    /// <summary>
    /// The price given when the product was created.
    /// </summary>
    public override String Price
    {
        get
        {
            // The raw string passed at construction, with no currency or formatting added.
            return _price;
        }
    }
}
