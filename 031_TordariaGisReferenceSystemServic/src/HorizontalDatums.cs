/*
 * Provides named horizontal datums as static readonly fields, each built from a display name and
 * one ellipsoid taken from Spheroids. The constructor here gets only those two values, so datums
 * that share an ellipsoid, such as the many on International1924, differ in this file only by
 * their name text. Field initializers run in textual order, so Default, which takes the value of
 * Wgs1984, must stay after that field. Reading any field first brings Spheroids into use, and
 * through it DistanceUnits.Meter, which every spheroid here uses as its unit.
 */
namespace Tordaria.Gis.ReferenceSystemServices
{
    /// <summary>
    /// The name strings often differ from the field identifiers. CampoInchauspe is "Campo Inchauspe
    /// 1969" and S42Pulkovo1942 is "S-42 (Pulkovo 1942)", so anything that matches datums by name
    /// must use the string and not the identifier.
    /// </summary>
    public static class HorizontalDatums
    {
        /// <summary>
        /// Clarke1880 is the ellipsoid shared by many African and island datums below. Its axes
        /// give an inverse flattening of about 293.465 (6378249.145 / 21734.27545).
        /// </summary>
        public static readonly HorizontalDatum Adindan = new HorizontalDatum("Adindan", Spheroids.Clarke1880);
        /// <summary>
        /// Shares Krassovsky1940 with S42Pulkovo1942 further down, whose axes give an inverse
        /// flattening of about 298.3 (6378245 / 21381.9812).
        /// </summary>
        public static readonly HorizontalDatum Afgooye = new HorizontalDatum("Afgooye", Spheroids.Krassovsky1940);
        /// <summary>
        /// International1924 is the most used ellipsoid in this list. Its axes give an inverse
        /// flattening of about 297.0 (6378388 / 21476.05387).
        /// </summary>
        public static readonly HorizontalDatum AinelAbd1970 = new HorizontalDatum("Ain el Abd 1970", Spheroids.International1924);
        /// <summary>
        /// Clarke1866 gives an inverse flattening of about 294.98 (6378206.4 / 21622.6). The same
        /// ellipsoid backs NorthAmerican1927, Guam1963, Luzon and the other Clarke 1866 entries.
        /// </summary>
        public static readonly HorizontalDatum AmericanSamoa1962 = new HorizontalDatum("American Samoa 1962", Spheroids.Clarke1866);
        /// <summary>
        /// AustralianNational1965 has the same axes as Spheroids.SouthAmerican1969 (6378160 and
        /// 6356774.719) but is a separate field, so the datums on each refer to different Spheroid
        /// entries with equal numbers.
        /// </summary>
        public static readonly HorizontalDatum Anna1Astro1965 = new HorizontalDatum("Anna 1 Astro 1965", Spheroids.AustralianNational1965);
        public static readonly HorizontalDatum AntiguaIslandAstro1943 = new HorizontalDatum("Antigua Island Astro 1943", Spheroids.Clarke1880);
        public static readonly HorizontalDatum Arc1950 = new HorizontalDatum("Arc 1950", Spheroids.Clarke1880);
        public static readonly HorizontalDatum Arc1960 = new HorizontalDatum("Arc 1960", Spheroids.Clarke1880);
        public static readonly HorizontalDatum AscensionIsland1958 = new HorizontalDatum("Ascension Island 1958", Spheroids.International1924);
        /// <summary>
        /// The escaped quotes put real quotation marks into the stored name, Astro Beacon "E" 1945,
        /// so an exact name match must include them.
        /// </summary>
        public static readonly HorizontalDatum AstroBeaconE1945 = new HorizontalDatum("Astro Beacon \"E\" 1945", Spheroids.International1924);
        public static readonly HorizontalDatum AstroDos714 = new HorizontalDatum("Astro DOS 71/4", Spheroids.International1924);
        public static readonly HorizontalDatum AstronomicalStation1952 = new HorizontalDatum("Astronomical Station 1952", Spheroids.International1924);
        public static readonly HorizontalDatum AstroTernIslandFrig1961 = new HorizontalDatum("Astro Tern Island (Frig) 1961", Spheroids.International1924);
        /// <summary>
        /// AustralianGeodetic1966 and AustralianGeodetic1984 use the same ellipsoid, so in this
        /// file they can be told apart only by name.
        /// </summary>
        public static readonly HorizontalDatum AustralianGeodetic1966 = new HorizontalDatum("Australian Geodetic 1966", Spheroids.AustralianNational1965);
        public static readonly HorizontalDatum AustralianGeodetic1984 = new HorizontalDatum("Australian Geodetic 1984", Spheroids.AustralianNational1965);
        public static readonly HorizontalDatum AyabelleLighthouse = new HorizontalDatum("Ayabelle Lighthouse", Spheroids.Clarke1880);
        public static readonly HorizontalDatum BellevueIgn = new HorizontalDatum("Bellevue (IGN)", Spheroids.International1924);
        public static readonly HorizontalDatum Bermuda1957 = new HorizontalDatum("Bermuda 1957", Spheroids.Clarke1866);
        public static readonly HorizontalDatum Bissau = new HorizontalDatum("Bissau", Spheroids.International1924);
        public static readonly HorizontalDatum BogotaObservatory = new HorizontalDatum("Bogota Observatory", Spheroids.International1924);
        /// <summary>
        /// Bessel1841 is shared with DjakartaBatavia, GunungSegara, Krovak, Massawa, Tokyo and
        /// EstoniaLocalDatum1937.
        /// </summary>
        public static readonly HorizontalDatum BukitRimpah = new HorizontalDatum("Bukit Rimpah", Spheroids.Bessel1841);
        public static readonly HorizontalDatum CampAreaAstro = new HorizontalDatum("Camp Area Astro", Spheroids.International1924);
        /// <summary>
        /// The stored name ends in 1969, which the identifier leaves out.
        /// </summary>
        public static readonly HorizontalDatum CampoInchauspe = new HorizontalDatum("Campo Inchauspe 1969", Spheroids.International1924);
        public static readonly HorizontalDatum CantonAstro1966 = new HorizontalDatum("Canton Astro 1966", Spheroids.International1924);
        public static readonly HorizontalDatum Cape = new HorizontalDatum("Cape", Spheroids.Clarke1880);
        public static readonly HorizontalDatum CapeCanaveral = new HorizontalDatum("Cape Canaveral", Spheroids.Clarke1866);
        public static readonly HorizontalDatum Carthage = new HorizontalDatum("Carthage", Spheroids.Clarke1880);
        public static readonly HorizontalDatum CorregoAlegre = new HorizontalDatum("CorregoAlegre", Spheroids.International1924);
        public static readonly HorizontalDatum Dabola = new HorizontalDatum("Dabola", Spheroids.Clarke1880);
        public static readonly HorizontalDatum DeceptionIsland = new HorizontalDatum("Deception Island", Spheroids.Clarke1880);
        public static readonly HorizontalDatum DjakartaBatavia = new HorizontalDatum("Djakarta (Batavia)", Spheroids.Bessel1841);
        public static readonly HorizontalDatum Dos1968 = new HorizontalDatum("DOS 1968", Spheroids.International1924);
        public static readonly HorizontalDatum EasterIsland1967 = new HorizontalDatum("Easter Island 1967", Spheroids.International1924);
        /// <summary>
        /// The stored name says "Coordinate System" where the identifier says "LocalDatum". Only
        /// the string takes part in name matching.
        /// </summary>
        public static readonly HorizontalDatum EstoniaLocalDatum1937 = new HorizontalDatum("Estonia Coordinate System 1937", Spheroids.Bessel1841);
        /// <summary>
        /// European1950 and European1979 both sit on International1924, so nothing in this file
        /// separates them except the name.
        /// </summary>
        public static readonly HorizontalDatum European1950 = new HorizontalDatum("European 1950", Spheroids.International1924);
        public static readonly HorizontalDatum European1979 = new HorizontalDatum("European 1979", Spheroids.International1924);
        public static readonly HorizontalDatum FortThomas1955 = new HorizontalDatum("Fort Thomas 1955", Spheroids.Clarke1880);
        public static readonly HorizontalDatum Gan1970 = new HorizontalDatum("GAN 1970", Spheroids.International1924);
        public static readonly HorizontalDatum GeodeticDatum1949 = new HorizontalDatum("Geodetic HorizontalDatum 1949", Spheroids.International1924);
        public static readonly HorizontalDatum GraciosaBaseSW1948 = new HorizontalDatum("Graciosa Base SW 1948", Spheroids.International1924);
        public static readonly HorizontalDatum Guam1963 = new HorizontalDatum("Guam 1963", Spheroids.Clarke1866);
        public static readonly HorizontalDatum GunungSegara = new HorizontalDatum("Gunung Segara", Spheroids.Bessel1841);
        public static readonly HorizontalDatum Gux1Astro = new HorizontalDatum("GUX 1 Astro", Spheroids.International1924);
        public static readonly HorizontalDatum HeratNorth = new HorizontalDatum("Herat North", Spheroids.International1924);
        public static readonly HorizontalDatum HermannskogelDatum = new HorizontalDatum("Hermannskogel", Spheroids.Bessel1841Namibia);
        public static readonly HorizontalDatum Hjorsey1955 = new HorizontalDatum("Hjorsey 1955", Spheroids.International1924);
        public static readonly HorizontalDatum HongKong1963 = new HorizontalDatum("Hong Kong 1963", Spheroids.International1924);
        public static readonly HorizontalDatum HuTzuShan = new HorizontalDatum("Hu-Tzu-Shan", Spheroids.International1924);
        /// <summary>
        /// ChathamIslandAstro1971 and ChuaAstro sit out of alphabetical order, after HuTzuShan.
        /// This has no effect because no field here reads another, except Default.
        /// </summary>
        public static readonly HorizontalDatum ChathamIslandAstro1971 = new HorizontalDatum("Chatham Island Astro 1971", Spheroids.International1924);
        public static readonly HorizontalDatum ChuaAstro = new HorizontalDatum("Chua Astro", Spheroids.International1924);
        /// <summary>
        /// The four Indian datums here and Kandawala all use EverestIndia1830 (a = 6377276.3452 m).
        /// Timbalai1948 and Kertau1948 use different Everest variants.
        /// </summary>
        public static readonly HorizontalDatum Indian = new HorizontalDatum("Indian", Spheroids.EverestIndia1830);
        public static readonly HorizontalDatum Indian1954 = new HorizontalDatum("Indian 1954", Spheroids.EverestIndia1830);
        public static readonly HorizontalDatum Indian1960 = new HorizontalDatum("Indian 1960", Spheroids.EverestIndia1830);
        public static readonly HorizontalDatum Indian1975 = new HorizontalDatum("Indian 1975", Spheroids.EverestIndia1830);
        public static readonly HorizontalDatum Indonesian1974 = new HorizontalDatum("Indonesian 1974", Spheroids.Indonesian1974);
        public static readonly HorizontalDatum Ireland1965 = new HorizontalDatum("Ireland 1965", Spheroids.ModifiedAiry);
        public static readonly HorizontalDatum Ists061Astro1968 = new HorizontalDatum("ISTS 061 Astro 1968", Spheroids.International1924);
        public static readonly HorizontalDatum Ists073Astro1969 = new HorizontalDatum("ISTS 073 Astro 1969", Spheroids.International1924);
        public static readonly HorizontalDatum JohnstonIsland1961 = new HorizontalDatum("Johnston Island 1961", Spheroids.International1924);
        public static readonly HorizontalDatum Kandawala = new HorizontalDatum("Kandawala", Spheroids.EverestIndia1830);
        public static readonly HorizontalDatum KerguelenIsland1949 = new HorizontalDatum("Kerguelen Island 1949", Spheroids.International1924);
        /// <summary>
        /// Everest1948 differs from the plain Everest used by Timbalai1948. Their semi-major axes
        /// differ by 5.507 m (6377304.063 − 6377298.556).
        /// </summary>
        public static readonly HorizontalDatum Kertau1948 = new HorizontalDatum("Kertau 1948", Spheroids.Everest1948);
        /// <summary>
        /// Krovak is given here as a datum name on Bessel1841, the same ellipsoid as Tokyo and
        /// Massawa.
        /// </summary>
        public static readonly HorizontalDatum Krovak = new HorizontalDatum("Krovak", Spheroids.Bessel1841);
        public static readonly HorizontalDatum KusaieAstro1951 = new HorizontalDatum("Kusaie Astro 1951", Spheroids.International1924);
        public static readonly HorizontalDatum LC5Astro1961 = new HorizontalDatum("L. C. 5 Astro 1961", Spheroids.Clarke1866);
        public static readonly HorizontalDatum Leigon = new HorizontalDatum("Leigon", Spheroids.Clarke1880);
        public static readonly HorizontalDatum Liberia1964 = new HorizontalDatum("Liberia 1964", Spheroids.Clarke1880);
        public static readonly HorizontalDatum Luzon = new HorizontalDatum("Luzon", Spheroids.Clarke1866);
        public static readonly HorizontalDatum Mahe1971 = new HorizontalDatum("Mahe 1971", Spheroids.Clarke1880);
        public static readonly HorizontalDatum Massawa = new HorizontalDatum("Massawa", Spheroids.Bessel1841);
        public static readonly HorizontalDatum Merchich = new HorizontalDatum("Merchich", Spheroids.Clarke1880);
        public static readonly HorizontalDatum MidwayAstro1961 = new HorizontalDatum("Midway Astro 1961", Spheroids.International1924);
        public static readonly HorizontalDatum Minna = new HorizontalDatum("Minna", Spheroids.Clarke1880);
        public static readonly HorizontalDatum MontserratIslandAstro1958 = new HorizontalDatum("Montserrat Island Astro 1958", Spheroids.Clarke1880);
        /// <summary>
        /// The apostrophe in the name needs no escaping inside a C# string literal.
        /// </summary>
        public static readonly HorizontalDatum MPoraloko = new HorizontalDatum("M'Poraloko", Spheroids.Clarke1880);
        public static readonly HorizontalDatum Nahrwan = new HorizontalDatum("Nahrwan", Spheroids.Clarke1880);
        /// <summary>
        /// The comma is part of the stored name, so splitting a list of names on commas would cut
        /// this one in two.
        /// </summary>
        public static readonly HorizontalDatum NaparimaBwi = new HorizontalDatum("Naparima, BWI", Spheroids.International1924);
        /// <summary>
        /// NorthAmerican1927 uses Clarke1866 (a − b = 21622.6 m), while NorthAmerican1983 uses
        /// Grs80 (a − b ≈ 21384.686 m). The two datums therefore sit on clearly different
        /// ellipsoids.
        /// </summary>
        public static readonly HorizontalDatum NorthAmerican1927 = new HorizontalDatum("North American 1927", Spheroids.Clarke1866);
        public static readonly HorizontalDatum NorthAmerican1983 = new HorizontalDatum("North American 1983", Spheroids.Grs80);
        public static readonly HorizontalDatum NorthSahara1959 = new HorizontalDatum("North Sahara 1959", Spheroids.Clarke1880);
        public static readonly HorizontalDatum ObservatorioMeteorologico1939 = new HorizontalDatum("Observatorio Meteorologico 1939", Spheroids.International1924);
        /// <summary>
        /// Helmert1906 is used only by this datum in this list. Its axes give an inverse flattening
        /// of about 298.3.
        /// </summary>
        public static readonly HorizontalDatum OldEgyptian1907 = new HorizontalDatum("Old Egyptian 1907", Spheroids.Helmert1906);
        public static readonly HorizontalDatum OldHawaiian = new HorizontalDatum("Old Hawaiian", Spheroids.Clarke1866);
        public static readonly HorizontalDatum Oman = new HorizontalDatum("Oman", Spheroids.Clarke1880);
        /// <summary>
        /// Airy1830 here and ModifiedAiry under Ireland1965 have semi-major axes 223.207 m apart
        /// (6377563.396 − 6377340.189).
        /// </summary>
        public static readonly HorizontalDatum OrdnanceSurveyGreatBritain1936 = new HorizontalDatum("Ordnance Survey of Great Britain 1936", Spheroids.Airy1830);
        public static readonly HorizontalDatum PicodelasNieves = new HorizontalDatum("Pico de las Nieves", Spheroids.International1924);
        public static readonly HorizontalDatum PitcairnAstro1967 = new HorizontalDatum("Pitcairn Astro 1967", Spheroids.International1924);
        public static readonly HorizontalDatum Point58 = new HorizontalDatum("Point 58", Spheroids.Clarke1880);
        public static readonly HorizontalDatum PointeNoire1948 = new HorizontalDatum("Pointe Noire 1948", Spheroids.Clarke1880);
        public static readonly HorizontalDatum PortoSanto1936 = new HorizontalDatum("Porto Santo 1936", Spheroids.International1924);
        public static readonly HorizontalDatum ProvisionalSouthAmerican1956 = new HorizontalDatum("Provisional South American 1956", Spheroids.International1924);
        public static readonly HorizontalDatum ProvisionalSouthChilean1963 = new HorizontalDatum("Provisional South Chilean 1963", Spheroids.International1924);
        public static readonly HorizontalDatum PuertoRico = new HorizontalDatum("Puerto Rico", Spheroids.Clarke1866);
        public static readonly HorizontalDatum QatarNational = new HorizontalDatum("Qatar National", Spheroids.International1924);
        public static readonly HorizontalDatum Qornoq = new HorizontalDatum("Qornoq", Spheroids.International1924);
        public static readonly HorizontalDatum Reunion = new HorizontalDatum("Reunion", Spheroids.International1924);
        public static readonly HorizontalDatum Rome1940 = new HorizontalDatum("Rome 1940", Spheroids.International1924);
        /// <summary>
        /// The stored name holds a hyphen and parentheses, and the identifier keeps neither.
        /// </summary>
        public static readonly HorizontalDatum S42Pulkovo1942 = new HorizontalDatum("S-42 (Pulkovo 1942)", Spheroids.Krassovsky1940);
        public static readonly HorizontalDatum SantoDos1965 = new HorizontalDatum("Santo (DOS) 1965", Spheroids.International1924);
        public static readonly HorizontalDatum SaoBraz = new HorizontalDatum("Sao Braz", Spheroids.International1924);
        public static readonly HorizontalDatum SapperHill1943 = new HorizontalDatum("Sapper Hill 1943", Spheroids.International1924);
        public static readonly HorizontalDatum SelvagemGrande1938 = new HorizontalDatum("Selvagem Grande 1938", Spheroids.International1924);
        /// <summary>
        /// Schwarzeck and HermannskogelDatum both use Bessel1841Namibia, whose semi-major axis is
        /// 86.70992 m larger than that of Bessel1841.
        /// </summary>
        public static readonly HorizontalDatum Schwarzeck = new HorizontalDatum("Schwarzeck", Spheroids.Bessel1841Namibia);
        public static readonly HorizontalDatum SierraLeone1960 = new HorizontalDatum("Sierra Leone 1960", Spheroids.Clarke1880);
        /// <summary>
        /// The datum and its ellipsoid share the name South American 1969, but they are separate
        /// fields of separate types.
        /// </summary>
        public static readonly HorizontalDatum SouthAmerican1969 = new HorizontalDatum("South American 1969", Spheroids.SouthAmerican1969);
        /// <summary>
        /// ModifiedFischer1960 is used only by SouthAsia in this list.
        /// </summary>
        public static readonly HorizontalDatum SouthAsia = new HorizontalDatum("South Asia", Spheroids.ModifiedFischer1960);
        public static readonly HorizontalDatum TananariveObservatory1925 = new HorizontalDatum("Tarnanarive Observatory 1925", Spheroids.International1924);
        public static readonly HorizontalDatum Timbalai1948 = new HorizontalDatum("Timbalai 1948", Spheroids.Everest);
        public static readonly HorizontalDatum Tokyo = new HorizontalDatum("Tokyo", Spheroids.Bessel1841);
        public static readonly HorizontalDatum TristanAstro1968 = new HorizontalDatum("Tristan Astro 1968", Spheroids.International1924);
        public static readonly HorizontalDatum VitiLevu1916 = new HorizontalDatum("Viti Levu 1916", Spheroids.Clarke1880);
        public static readonly HorizontalDatum Voirol1874 = new HorizontalDatum("Voirol 1874", Spheroids.Clarke1880);
        public static readonly HorizontalDatum Voirol1960 = new HorizontalDatum("Voirol 1960", Spheroids.Clarke1880);
        /// <summary>
        /// Hough1960 is used only here. Its axes give an inverse flattening of about 297.0, like
        /// International1924, but its semi-major axis is 118 m shorter.
        /// </summary>
        public static readonly HorizontalDatum WakeEniwetok1960 = new HorizontalDatum("Wake Eniwetok 1960", Spheroids.Hough1960);
        public static readonly HorizontalDatum WakeIslandAstro1952 = new HorizontalDatum("Wake Island Astro 1952", Spheroids.International1924);
        /// <summary>
        /// The Wgs1972 ellipsoid has the same semi-major axis as Ats1977 (6378135.0), but its
        /// semi-minor axis is 0.214993 m larger.
        /// </summary>
        public static readonly HorizontalDatum Wgs1972 = new HorizontalDatum("WGS 1972", Spheroids.Wgs1972);
        /// <summary>
        /// This field must stay above Default, which reads it during static initialization. If it
        /// were declared after Default, Default would still hold the type's default value when
        /// read.
        /// </summary>
        public static readonly HorizontalDatum Wgs1984 = new HorizontalDatum("WGS 1984", Spheroids.Wgs1984);
        /// <summary>
        /// Default/unknown datum.
        /// </summary>
        public static readonly HorizontalDatum Default = Wgs1984;
        /// <summary>
        /// Yacare and Zanderij come after Default. Their position does not matter, since Default
        /// reads only Wgs1984.
        /// </summary>
        public static readonly HorizontalDatum Yacare = new HorizontalDatum("Yacare", Spheroids.International1924);
        /// <summary>
        /// Zanderij uses International1924, like Yacare just above it.
        /// </summary>
        public static readonly HorizontalDatum Zanderij = new HorizontalDatum("Zanderij", Spheroids.International1924);
    }
}
