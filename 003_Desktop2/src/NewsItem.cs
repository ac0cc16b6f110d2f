namespace Desktop2
{
    /// <summary>
    /// Jedna aktualnosc z kanalu wiadomosci (NewsService) - pola obiektu z tablicy "news".
    /// </summary>
    public class NewsItem
    {
        public string Title { get; set; }
        public string Date { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
    }
}
