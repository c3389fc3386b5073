/*
 * Reads and writes a fixed-layout binary audiogram session, and defines the short-backed enums for
 * its coded fields. TAudioSession100 fills thirteen fixed-size arrays of audiogram records from
 * one BlobReader in a set order, then keeps every byte left in the stream as extensiondata. Each
 * class's EncodeData writes the same fields in the same order, followed by the extension bytes. A
 * parse followed by an encode therefore reproduces the layout only while read and write orders and
 * counts agree. ParseAudiogramActionData100 wraps these calls around byte arrays through
 * MemoryStream and logs and rethrows any exception.
 */
using System;
using System.Linq;
using System.Diagnostics;
using NoahFrameworkUtility;
using System.IO;

namespace Audiogram100
{
  /// <summary>
  /// Members count up from 1: NoTransCalStand = 1, ISO389 = 2, and so on to ANSIS36_FFEQ = 11, with
  /// LastTransCalStand = 12 marking the end, so a stored 0 matches no named member. Every other
  /// enum in this namespace follows the same start-at-1, Last-at-the-end pattern.
  /// </summary>
  public enum TTransCalStand : short
  {
    NoTransCalStand = 1,
    ISO389,
    ISO389_FFEQ,
    ISO7566,
    ISO7566_FFEQ,
    ISO8798,
    ISO8798_FFEQ,
    ISO226,
    ISO226_FFEQ,
    ANSIS36,
    ANSIS36_FFEQ,
    LastTransCalStand
  };

  /// <summary>
  /// Here TDH39 = 2 through Holmberg = 10, and LastTransType = 11.
  /// </summary>
  public enum TTransType : short
  {
    NoTransType = 1,
    TDH39,
    HDA200,
    EARTONE3A,
    DT48,
    TDH49,
    B71,
    B72,
    Beoton,
    Holmberg,
    LastTransType
  };

  /// <summary>
  /// Output codes run from ACL = 2 to IPBin = 13, and LastSignalOutput = 14.
  /// </summary>
  public enum TSignalOutput : short
  {
    NoSignalOutput = 1,
    ACL,
    ACR,
    ACBin,
    BCL,
    BCR,
    BCBin,
    FFL,
    FFR,
    FFBin,
    IPL,
    IPR,
    IPBin,
    LastSignalOutput
  };

  public enum TdbWeighting : short
  {
    NodBWeighting = 1,
    HTL,
    SPL,
    ABS,
    CSL,
    LastdBWeighting
  };


  public enum TCondition : short
  {
    NoCondition = 1,
    UnAided,
    Aided,
    LastCondition
  };


  public enum TPointStatus : short
  {
    NoStatus = 1,
    AlwaysResponse,
    NoResponce,
    LastPointStatus
  };


  public enum TPresentType : short
  {
    NoPresentType = 1,
    Continous,
    Pulse,
    ABLB,
    AM,
    FM,
    Impulse,
    SiSi,
    LastPresentType
  };


  public enum TSignal : short
  {
    NoSignal = 1,
    Tone,
    Warble,
    NBN,
    SN,
    WN,
    PN,
    AUX,
    MIC,
    LastSignal
  };



  ///<summary>
  /// Параметры тестовых слов
  ///</summary>
  public enum TAUXParm : short
  {
    NoAUXParm = 1,
    MonoSyllabicWords,
    MultiSyllabicWords,
    DichoticWords,
    Freiburger,
    Reim,
    Numerals,
    LastAUXParm
  };


  /// <summary>
  /// Речевая аудиограмма SRT: условия измерения и точки кривой.
  /// </summary>
  public class TSpeechSRTAudiogram
  {
    public TMeasCond MeasCond;          // () - Условия измерения
    public TSpeechPoint[] Curve;        // [24]() - Данные

    ///<summary>
    /// Конструктор записи
    ///</summary>
    public TSpeechSRTAudiogram()
    {
      // All 24 points are created up front, so EncodeData can walk the whole array without null
      // checks.
      MeasCond = new TMeasCond();
      Curve = new TSpeechPoint[24];
      for (int i = 0; i < 24; i++)
        Curve[i] = new TSpeechPoint();
    }


    ///<summary>
    /// Конструктор для чтения из файла    
    ///</summary> 
    public TSpeechSRTAudiogram(BlobReader br)
    {
      MeasCond = new TMeasCond(br);
      // The count of 24 is part of the binary layout: exactly 24 points are read after MeasCond.
      // Changing it here without the same change in EncodeData, or the other way round, shifts
      // every later record in the stream.
      Curve = new TSpeechPoint[24];
      for (int i = 0; i < 24; i++)
        Curve[i] = new TSpeechPoint(br);
    }

    ///<summary>
    /// Запись данных в поток
    ///</summary>
    ///<param name="bw">
    /// Входной параметр - BlobWriter в который идет запись потока
    ///</param> 
    public void EncodeData(BlobWriter bw)
    {
      // Written in the same order as the reading constructor: conditions first, then all 24
      // points.
      MeasCond.EncodeData(bw);
      for (int i = 0; i < 24; i++)
        Curve[i].EncodeData(bw);
    }
  }

  /// <summary>
  /// Same layout as TSpeechSRTAudiogram but with a single point, so each record is one TMeasCond
  /// followed by one TSpeechPoint.
  /// </summary>
  public class TSpeechMCLAudiogram
  {
    public TMeasCond MeasCond;          // () - Условия измерения
    public TSpeechPoint[] Curve;        // [1]() - Данные

    ///<summary>
    /// Конструктор записи
    ///</summary>
    public TSpeechMCLAudiogram()
    {
      MeasCond = new TMeasCond();
      Curve = new TSpeechPoint[1];
      for (int i = 0; i < 1; i++)
        Curve[i] = new TSpeechPoint();
    }


    ///<summary>
    /// Конструктор для чтения из файла    
    ///</summary> 
    public TSpeechMCLAudiogram(BlobReader br)
    {
      MeasCond = new TMeasCond(br);
      Curve = new TSpeechPoint[1];
      for (int i = 0; i < 1; i++)
        Curve[i] = new TSpeechPoint(br);
    }

    ///<summary>
    /// Запись данных в поток
    ///</summary>
    ///<param name="bw">
    /// Входной параметр - BlobWriter в который идет запись потока
    ///</param> 
    public void EncodeData(BlobWriter bw)
    {
      MeasCond.EncodeData(bw);
      for (int i = 0; i < 1; i++)
        Curve[i].EncodeData(bw);
    }
  }

  /// <summary>
  /// Identical layout to TSpeechMCLAudiogram, one TMeasCond then one TSpeechPoint; the two differ
  /// only by type.
  /// </summary>
  public class TSpeechUCLAudiogram
  {
    public TMeasCond MeasCond;          // () - Условия измерения
    public TSpeechPoint[] Curve;        // [1]() - Данные

    ///<summary>
    /// Конструктор записи
    ///</summary>
    public TSpeechUCLAudiogram()
    {
      MeasCond = new TMeasCond();
      Curve = new TSpeechPoint[1];
      for (int i = 0; i < 1; i++)
        Curve[i] = new TSpeechPoint();
    }


    ///<summary>
    /// Конструктор для чтения из файла    
    ///</summary> 
    public TSpeechUCLAudiogram(BlobReader br)
    {
      MeasCond = new TMeasCond(br);
      Curve = new TSpeechPoint[1];
      for (int i = 0; i < 1; i++)
        Curve[i] = new TSpeechPoint(br);
    }

    ///<summary>
    /// Запись данных в поток
    ///</summary>
    ///<param name="bw">
    /// Входной параметр - BlobWriter в который идет запись потока
    ///</param> 
    public void EncodeData(BlobWriter bw)
    {
      MeasCond.EncodeData(bw);
      for (int i = 0; i < 1; i++)
        Curve[i].EncodeData(bw);
    }
  }

  /// <summary>
  /// A whole session. The array sizes 6, 6, 6, 1, 1, 2, 2, 2, 2, 12, 12, 12, 12 are part of the
  /// binary layout, and both constructors and EncodeData must use the same counts in the same
  /// order.
  /// </summary>
  public class TAudioSession100
  {
    public TToneTHRAudiogram[] ToneTHRAudiogram;     // [6]() - Аудиограмма порога слышимости
    public TToneMCLAudiogram[] ToneMCLAudiogram;     // [6]() - Аудиограмма порога комфортности
    public TToneUCLAudiogram[] ToneUCLAudiogram;     // [6]() - Аудиограмма порога дискомфортности
    public TABLBAudiogram[] ABLBAudiogram;           // [1]() - Аудиограмма тесте АБ
    public TStengerAudiogram[] StengerAudiogram;     // [1]() - Аудиограмма теста Штенгера
    public TDLIAudiogram[] DLIAudiogram;             // [2]() - Аудиограмма теста ИРТ
    public TDLFAudiogram[] DLFAudiogram;             // [2]() - Аудиограмма теста ИЧТ
    public TSiSiAudiogram[] SiSiAudiogram;           // [2]() - Аудиограмма разборчивости односложных слов
    public TDecayAudiogram[] DecayAudiogram;         // [2]() - Аудиограмма адоптации
    public TSpeechDLAudiogram[] SpeechDLAudiogram;   // [12]() - Аудиограмма SRT дихотич
    public TSpeechSRTAudiogram[] SpeechSRTAudiogram; // [12]() - Аудиограмма SRT
    public TSpeechMCLAudiogram[] SpeechMCLAudiogram; // [12]() - Аудиограмма SMCL
    public TSpeechUCLAudiogram[] SpeechUCLAudiogram; // [12]() - Аудиограмма SUCL
    /// <summary>
    /// Null when no bytes follow the last speech record; otherwise written back unchanged after all
    /// records.
    /// </summary>
    public byte[] extensiondata;       // Дополнительные данные после аудиограмм.

    ///<summary>
    /// Конструктор записи
    ///</summary>
    public TAudioSession100()
    {
      // Every slot is filled with an empty record so a new session can be encoded at once; a null
      // slot would make EncodeData throw NullReferenceException.
      ToneTHRAudiogram = new TToneTHRAudiogram[6];
      for (int i = 0; i < 6; i++)
        ToneTHRAudiogram[i] = new TToneTHRAudiogram();

      ToneMCLAudiogram = new TToneMCLAudiogram[6];
      for (int i = 0; i < 6; i++)
        ToneMCLAudiogram[i] = new TToneMCLAudiogram();

      ToneUCLAudiogram = new TToneUCLAudiogram[6];
      for (int i = 0; i < 6; i++)
        ToneUCLAudiogram[i] = new TToneUCLAudiogram();

      ABLBAudiogram = new TABLBAudiogram[1];
      ABLBAudiogram[0] = new TABLBAudiogram();

      StengerAudiogram = new TStengerAudiogram[1];
      StengerAudiogram[0] = new TStengerAudiogram();

      DLIAudiogram = new TDLIAudiogram[2];
      for (int i = 0; i < 2; i++)
        DLIAudiogram[i] = new TDLIAudiogram();

      DLFAudiogram = new TDLFAudiogram[2];
      for (int i = 0; i < 2; i++)
        DLFAudiogram[i] = new TDLFAudiogram();

      SiSiAudiogram = new TSiSiAudiogram[2];
      for (int i = 0; i < 2; i++)
        SiSiAudiogram[i] = new TSiSiAudiogram();

      DecayAudiogram = new TDecayAudiogram[2];
      for (int i = 0; i < 2; i++)
        DecayAudiogram[i] = new TDecayAudiogram();

      SpeechDLAudiogram = new TSpeechDLAudiogram[12];
      for (int i = 0; i < 12; i++)
        SpeechDLAudiogram[i] = new TSpeechDLAudiogram();

      SpeechSRTAudiogram = new TSpeechSRTAudiogram[12];
      for (int i = 0; i < 12; i++)
        SpeechSRTAudiogram[i] = new TSpeechSRTAudiogram();

      SpeechMCLAudiogram = new TSpeechMCLAudiogram[12];
      for (int i = 0; i < 12; i++)
        SpeechMCLAudiogram[i] = new TSpeechMCLAudiogram();

      SpeechUCLAudiogram = new TSpeechUCLAudiogram[12];
      for (int i = 0; i < 12; i++)
        SpeechUCLAudiogram[i] = new TSpeechUCLAudiogram();

      extensiondata = null;
    }


    ///<summary>
    /// Конструктор для чтения из файла    
    ///</summary> 
    public TAudioSession100(BlobReader br)
    {
      // Fields are read strictly in this order. Each record constructor advances br past its own
      // bytes, so the position reached after one array is where the next array begins.
      ToneTHRAudiogram = new TToneTHRAudiogram[6];
      for (int i = 0; i < 6; i++)
        ToneTHRAudiogram[i] = new TToneTHRAudiogram(br);

      ToneMCLAudiogram = new TToneMCLAudiogram[6];
      for (int i = 0; i < 6; i++)
        ToneMCLAudiogram[i] = new TToneMCLAudiogram(br);

      ToneUCLAudiogram = new TToneUCLAudiogram[6];
      for (int i = 0; i < 6; i++)
        ToneUCLAudiogram[i] = new TToneUCLAudiogram(br);

      ABLBAudiogram = new TABLBAudiogram[1];
      ABLBAudiogram[0] = new TABLBAudiogram(br);

      StengerAudiogram = new TStengerAudiogram[1];
      StengerAudiogram[0] = new TStengerAudiogram(br);

      DLIAudiogram = new TDLIAudiogram[2];
      for (int i = 0; i < 2; i++)
        DLIAudiogram[i] = new TDLIAudiogram(br);

      DLFAudiogram = new TDLFAudiogram[2];
      for (int i = 0; i < 2; i++)
        DLFAudiogram[i] = new TDLFAudiogram(br);

      SiSiAudiogram = new TSiSiAudiogram[2];
      for (int i = 0; i < 2; i++)
        SiSiAudiogram[i] = new TSiSiAudiogram(br);

      DecayAudiogram = new TDecayAudiogram[2];
      for (int i = 0; i < 2; i++)
        DecayAudiogram[i] = new TDecayAudiogram(br);


      SpeechDLAudiogram = new TSpeechDLAudiogram[12];
      for (int i = 0; i < 12; i++)
        SpeechDLAudiogram[i] = new TSpeechDLAudiogram(br);

      SpeechSRTAudiogram = new TSpeechSRTAudiogram[12];
      for (int i = 0; i < 12; i++)
        SpeechSRTAudiogram[i] = new TSpeechSRTAudiogram(br);

      SpeechMCLAudiogram = new TSpeechMCLAudiogram[12];
      for (int i = 0; i < 12; i++)
        SpeechMCLAudiogram[i] = new TSpeechMCLAudiogram(br);

      SpeechUCLAudiogram = new TSpeechUCLAudiogram[12];
      for (int i = 0; i < 12; i++)
        SpeechUCLAudiogram[i] = new TSpeechUCLAudiogram(br);



      // Everything from the current position to the end of the stream is treated as extension
      // data. For example, a 1000-byte buffer with the position at 940 after the speech records
      // gives l = 60, and those 60 bytes go into extensiondata. This must run after all fixed
      // records, or record bytes would be swallowed.
      long l = br.BaseStream.Length - br.BaseStream.Position;
      if (l > 0)
      {
        extensiondata = br.ReadBytes((int)l);
      }
      else
      {
        // An empty tail leaves null rather than an empty array, and EncodeData treats null as
        // nothing to write.
        extensiondata = null;
      }


    }

    ///<summary>
    /// Запись данных в поток
    ///</summary>
    ///<param name="bw">
    /// Входной параметр - BlobWriter в который идет запись потока
    ///</param> 
    public void EncodeData(BlobWriter bw)
    {
      // Mirrors the reading constructor: same arrays, same counts, same order.
      for (int i = 0; i < 6; i++)
        ToneTHRAudiogram[i].EncodeData(bw);
      for (int i = 0; i < 6; i++)
        ToneMCLAudiogram[i].EncodeData(bw);
      for (int i = 0; i < 6; i++)
        ToneUCLAudiogram[i].EncodeData(bw);
      ABLBAudiogram[0].EncodeData(bw);
      StengerAudiogram[0].EncodeData(bw);
      for (int i = 0; i < 2; i++)
        DLIAudiogram[i].EncodeData(bw);
      for (int i = 0; i < 2; i++)
        DLFAudiogram[i].EncodeData(bw);
      for (int i = 0; i < 2; i++)
        SiSiAudiogram[i].EncodeData(bw);
      for (int i = 0; i < 2; i++)
        DecayAudiogram[i].EncodeData(bw);
      for (int i = 0; i < 12; i++)
        SpeechDLAudiogram[i].EncodeData(bw);
      for (int i = 0; i < 12; i++)
        SpeechSRTAudiogram[i].EncodeData(bw);
      for (int i = 0; i < 12; i++)
        SpeechMCLAudiogram[i].EncodeData(bw);
      for (int i = 0; i < 12; i++)
        SpeechUCLAudiogram[i].EncodeData(bw);

      // Extension bytes go last and only when present, so a session parsed from a buffer with no
      // tail encodes to the fixed records alone.
      if (extensiondata != null)
      {
        bw.Write(extensiondata);
      }
    }
  }

  // class of static commands

  public class ParseAudiogramActionData100
  {
    ///<summary>
    /// Метод считывания данных из массива побайтово через класс BinaryReader
    /// После чего данные переносятся в объект сохранения аудиограммы 
    ///</summary>
    ///<param name="_data">
    /// Входной байт массив данных
    ///</param> 
    /// <returns> 
    /// Объект записанный для аудиограммы
    ///</returns>
    public static TAudioSession100 ParseData(byte[] _data)
    {
      // Any failure while building the session is written to Trace and rethrown with a bare throw,
      // so the caller still gets the original exception and stack trace. One such failure is a
      // null _data, which makes the MemoryStream constructor throw.
      try
      {
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(_data))
        {
          using (BlobReader br = new BlobReader(ms))
          {
            // The session constructor consumes the stream from its start, and whatever the fixed
            // records do not claim ends up in extensiondata.
            TAudioSession100 session = new TAudioSession100(br);
            return session;
          }
        }
      }
      catch (Exception ex)
      {

        Trace.WriteLine(ex);
        throw;
      }

    }

    ///<summary>
    /// Метод записи объекта аудиограммы в байт массив
    ///</summary> 
    ///<param name="_data">
    /// Объект аудиограммы
    ///</param> 
    /// <returns> 
    /// Байт массив данных аудиограммы
    ///</returns>    
    public static byte[] EncodeData(TAudioSession100 _data)
    {
      try
      {
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
        {
          using (BlobWriter bw = new BlobWriter(ms))
          {
            // Every array slot of _data must be filled; a null anywhere fails inside the try and
            // is logged and rethrown.
            _data.EncodeData(bw);
          }
          // The writer's using block ends before ToArray, so anything it buffered has reached ms.
          // MemoryStream.ToArray still returns the contents even if the stream has been closed.
          return ms.ToArray();
        }
      }
      catch (Exception ex)
      {

        Trace.WriteLine(ex);
        throw;
      }
    }
  }
}
