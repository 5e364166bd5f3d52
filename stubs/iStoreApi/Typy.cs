// Stand-in for the types that the iStore shop's SOAP API (web reference iStoreSklep.test) passes:
// only the members iStoreSklep reads or sets, plus what the stand-in keeps for itself (Language.Default,
// Category.Children, Image.Id, Order.StatusId and the file layout DaneSklepu).
using System.Collections.Generic;
using System.Xml.Serialization;

namespace iStoreSklep.test
{
    public class TranslationName
    {
        public string Symbol { get; set; }
        public string Name { get; set; }
    }

    public class TranslationDescription
    {
        public string Symbol { get; set; }
        public string Description { get; set; }
    }

    public class Language
    {
        public string Symbol { get; set; }
        public string Name { get; set; }
        /// <summary>The shop's default language.</summary>
        public bool Default { get; set; }
    }

    public class Currency
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
    }

    public class Unit
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
    }

    public class Tax
    {
        public int Id { get; set; }
        public float Rate { get; set; }
    }

    public class MainCategory
    {
        public int Id { get; set; }
    }

    public class Category
    {
        public int Id { get; set; }
        public TranslationName[] Names { get; set; } = new TranslationName[0];
        /// <summary>The subcategories: getCategoryTree gives the tree from its roots.</summary>
        public Category[] Children { get; set; } = new Category[0];
    }

    public class Producer
    {
        public int? Id { get; set; }
        public string Name { get; set; }
    }

    public class ShopProductPropertyValue
    {
        public int? Id { get; set; }
        public TranslationName[] Names { get; set; } = new TranslationName[0];
    }

    public class ShopProductProperty
    {
        public int? Id { get; set; }
        public TranslationName[] Names { get; set; } = new TranslationName[0];
        public ShopProductPropertyValue[] Values { get; set; } = new ShopProductPropertyValue[0];
    }

    public class ProductVariant
    {
        public bool Available { get; set; }
        public float? Quantity { get; set; }
        public int[] ShopProductPropertyValueIds { get; set; } = new int[0];
    }

    public class Image
    {
        public int Id { get; set; }
        public string Data { get; set; }
        public bool Main { get; set; }
    }

    public class Product
    {
        public int? Id { get; set; }
        public string Symbol { get; set; }
        public string Ean { get; set; }
        public TranslationName[] Names { get; set; } = new TranslationName[0];
        public TranslationDescription[] Description { get; set; } = new TranslationDescription[0];
        public TranslationDescription[] HTMLDescription { get; set; } = new TranslationDescription[0];
        public bool Active { get; set; }
        public bool Available { get; set; }
        public bool New { get; set; }
        public float Netto { get; set; }
        public float Brutto { get; set; }
        public bool Promotion { get; set; }
        public float PromotionNetto { get; set; }
        public float PromotionBrutto { get; set; }
        public float Weight { get; set; }
        public Currency Currency { get; set; }
        public Tax Tax { get; set; }
        public Unit Unit { get; set; }
        public Producer Producer { get; set; }
        public MainCategory MainCategory { get; set; }
        public int[] CategoriesIds { get; set; } = new int[0];
        public int[] PropertiesIds { get; set; } = new int[0];
        public int[] ImagesIds { get; set; } = new int[0];
        public ProductVariant[] Variants { get; set; } = new ProductVariant[0];
    }

    public class DeliveryCompany
    {
        public int Id { get; set; }
        public TranslationName[] Name { get; set; } = new TranslationName[0];
    }

    public class PaymentServiceType
    {
        public int Id { get; set; }
        public TranslationName[] Names { get; set; } = new TranslationName[0];
    }

    public class OrderStatus
    {
        public int Id { get; set; }
        /// <summary>The status code (1 new, 2 confirmed, …).</summary>
        public int Status { get; set; }
    }

    public class Address
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Street { get; set; }
        public string Postcode { get; set; }
        public string City { get; set; }
        public string CountrySymbol { get; set; }
    }

    public class Client
    {
        public string Nip { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public Address ContactAddress { get; set; }
    }

    public class OrderPositionProperty
    {
        public ShopProductProperty Name { get; set; }
        public ShopProductPropertyValue Value { get; set; }
    }

    public class OrderPosition
    {
        public string Name { get; set; }
        public float Quantity { get; set; }
        public float Netto { get; set; }
        public float Brutto { get; set; }
        public Product Product { get; set; }
        public OrderPositionProperty[] Properties { get; set; } = new OrderPositionProperty[0];
    }

    public class Order
    {
        public int Id { get; set; }
        /// <summary>When the order was placed (yyyy-MM-dd HH:mm:ss); empty in a file: not yet seen by the shop.</summary>
        public string SentDate { get; set; }
        /// <summary>Id of the order's OrderStatus record.</summary>
        public int StatusId { get; set; }
        public float Netto { get; set; }
        public float Brutto { get; set; }
        public float DeliveryPrice { get; set; }
        public string Comments { get; set; }
        public Client Client { get; set; }
        public DeliveryCompany DeliveryCompany { get; set; }
        public PaymentServiceType PaymentServiceType { get; set; }
        public OrderPosition[] Positions { get; set; } = new OrderPosition[0];
    }

    /// <summary>The stand-in shop's file: its log-in, dictionaries, catalogue and orders.</summary>
    [XmlRoot("sklep")]
    public class DaneSklepu
    {
        public string Login { get; set; }
        public string Haslo { get; set; }
        /// <summary>The last id given out; every new record takes the next one.</summary>
        public int OstatnieId { get; set; }
        public List<Language> Languages { get; set; } = new List<Language>();
        public List<Currency> Currencies { get; set; } = new List<Currency>();
        public List<Unit> Units { get; set; } = new List<Unit>();
        public List<Tax> Taxes { get; set; } = new List<Tax>();
        public List<MainCategory> MainCategories { get; set; } = new List<MainCategory>();
        public List<DeliveryCompany> DeliveryCompanies { get; set; } = new List<DeliveryCompany>();
        public List<PaymentServiceType> Payments { get; set; } = new List<PaymentServiceType>();
        public List<OrderStatus> OrderStatuses { get; set; } = new List<OrderStatus>();
        public List<Category> Categories { get; set; } = new List<Category>();
        public List<Producer> Producers { get; set; } = new List<Producer>();
        public List<ShopProductProperty> Properties { get; set; } = new List<ShopProductProperty>();
        public List<Product> Products { get; set; } = new List<Product>();
        public List<Image> Images { get; set; } = new List<Image>();
        public List<Order> Orders { get; set; } = new List<Order>();
    }
}
