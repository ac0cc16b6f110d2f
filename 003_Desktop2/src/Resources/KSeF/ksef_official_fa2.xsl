<?xml version="1.0" encoding="utf-8"?>
<!--
  Prosty arkusz wizualizacji faktury FA(2) do HTML, zastępujący brakujący w repozytorium arkusz
  urzędowy. KSeFVisualizationService ładuje go jako zasób "Desktop2.Resources.KSeF.ksef_official_fa2.xsl",
  przekształca XML z KSeFXmlGenerator (przestrzeń nazw FA(2) 2023) i wstawia numer KSeF przed
  zamknięciem kontenera <div class="header-info">.
-->
<xsl:stylesheet version="1.0"
    xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:fa="http://crd.gov.pl/wzor/2023/06/29/12648/"
    exclude-result-prefixes="fa">
  <xsl:output method="html" encoding="utf-8" indent="no" />

  <xsl:template match="/">
    <html>
      <head>
        <meta charset="utf-8" />
        <title>Faktura <xsl:value-of select="/fa:Faktura/fa:Fa/fa:P_2" /></title>
      </head>
      <body>
        <xsl:apply-templates select="/fa:Faktura" />
      </body>
    </html>
  </xsl:template>

  <xsl:template match="fa:Faktura">
    <div class="header">
      <div class="header-info">
        <span class="label-data-info">
          <span class="label-data-info--name">Numer faktury: </span>
          <span class="label-data-info--value"><xsl:value-of select="fa:Fa/fa:P_2" /></span>
        </span>
        <span class="label-data-info">
          <span class="label-data-info--name">Data wystawienia: </span>
          <span class="label-data-info--value"><xsl:value-of select="fa:Fa/fa:P_1" /></span>
        </span>
      </div>
    </div>
    <div class="podmioty">
      <div>
        <b>Sprzedawca: </b>
        <xsl:value-of select="fa:Podmiot1/fa:DaneIdentyfikacyjne/fa:Nazwa" />
        <xsl:text>, NIP: </xsl:text>
        <xsl:value-of select="fa:Podmiot1/fa:DaneIdentyfikacyjne/fa:NIP" />
        <br />
        <xsl:value-of select="fa:Podmiot1/fa:Adres/fa:AdresL1" />
        <xsl:text> </xsl:text>
        <xsl:value-of select="fa:Podmiot1/fa:Adres/fa:AdresL2" />
      </div>
      <div>
        <b>Nabywca: </b>
        <xsl:value-of select="fa:Podmiot2/fa:DaneIdentyfikacyjne/fa:Nazwa" />
        <xsl:if test="fa:Podmiot2/fa:DaneIdentyfikacyjne/fa:NIP">
          <xsl:text>, NIP: </xsl:text>
          <xsl:value-of select="fa:Podmiot2/fa:DaneIdentyfikacyjne/fa:NIP" />
        </xsl:if>
        <br />
        <xsl:value-of select="fa:Podmiot2/fa:Adres/fa:AdresL1" />
        <xsl:text> </xsl:text>
        <xsl:value-of select="fa:Podmiot2/fa:Adres/fa:AdresL2" />
      </div>
    </div>
    <table class="pozycje" border="1" cellspacing="0" cellpadding="3">
      <tr>
        <th>Lp.</th><th>Nazwa</th><th>Ilość</th><th>J.m.</th><th>Cena netto</th><th>Wartość netto</th><th>Stawka</th>
      </tr>
      <xsl:for-each select="fa:Fa/fa:FaWiersz">
        <tr>
          <td><xsl:value-of select="fa:NrWierszaFa" /></td>
          <td><xsl:value-of select="fa:P_7" /></td>
          <td><xsl:value-of select="fa:P_8B" /></td>
          <td><xsl:value-of select="fa:P_8A" /></td>
          <td><xsl:value-of select="fa:P_9A" /></td>
          <td><xsl:value-of select="fa:P_11" /></td>
          <td><xsl:value-of select="fa:P_12" /></td>
        </tr>
      </xsl:for-each>
    </table>
    <div class="podsumowanie">
      <b>Kwota należności ogółem: </b>
      <xsl:value-of select="fa:Fa/fa:P_15" />
      <xsl:text> </xsl:text>
      <xsl:value-of select="fa:Fa/fa:KodWaluty" />
    </div>
  </xsl:template>
</xsl:stylesheet>
