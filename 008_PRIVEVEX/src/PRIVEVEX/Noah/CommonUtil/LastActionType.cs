namespace PRIVEVEX.Noah.CommonUtil { public enum LastActionType { AnyAction=0, Audiogram=1, HASelection=2, HAFitting=3, JournalEntry=4
} }
