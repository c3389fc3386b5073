namespace PRIVEVEX.Noah.CommonUtil { public enum Continent { Europe, Asia, NorthAmerica, Africa, Antarctica, SouthAmerica, AustraliaOceania, Unavalible
} }
