namespace Desktop2
{
    /// <summary>Aktualność z kanału wiadomości (NewsService) na pulpicie.</summary>
    public class NewsItem
    {
        public string Title { get; set; }
        public string Date { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
    }
}
