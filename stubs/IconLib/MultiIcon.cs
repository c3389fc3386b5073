// Stand-in for IconLib's MultiIcon (not served): Load reads the icons of an .ico file, or the icon
// groups (RT_GROUP_ICON with their RT_ICON images) of a 32/64-bit Windows program file, in managed
// code. Each group is a SingleIcon, a list of IconImage (one System.Drawing.Icon per size).
using System.Collections.Generic;
using System.IO;

namespace System.Drawing.IconLib
{
    public class IconImage
    {
        internal IconImage(Icon icon)
        {
            Icon = icon;
        }

        public Icon Icon { get; private set; }

        public Size Size
        {
            get { return Icon.Size; }
        }
    }

    public class SingleIcon : List<IconImage>
    {
    }

    public class MultiIcon : List<SingleIcon>
    {
        private const int RT_ICON = 3;
        private const int RT_GROUP_ICON = 14;

        public void Load(string fileName)
        {
            Clear();
            byte[] file = File.ReadAllBytes(fileName);
            if (file.Length > 0x40 && file[0] == 'M' && file[1] == 'Z')
            {
                LoadResources(file);
                return;
            }
            SingleIcon icon = new SingleIcon();
            int count = BitConverter.ToUInt16(file, 4);
            for (int i = 0; i < count; i++)
            {
                int entry = 6 + i * 16;
                int size = BitConverter.ToInt32(file, entry + 8);
                byte[] image = new byte[size];
                Array.Copy(file, BitConverter.ToInt32(file, entry + 12), image, 0, size);
                icon.Add(MakeImage(file, entry, image));
            }
            Add(icon);
        }

        /// <summary>
        /// An .ico of one image: the 12 bytes of the directory entry that the .ico and the group
        /// resource share, then the image.
        /// </summary>
        private static IconImage MakeImage(byte[] dir, int entry, byte[] image)
        {
            MemoryStream ico = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ico);
            w.Write((ushort)0);
            w.Write((ushort)1);
            w.Write((ushort)1);
            w.Write(dir, entry, 8);
            w.Write(image.Length);
            w.Write(22);
            w.Write(image);
            ico.Position = 0;
            return new IconImage(new Icon(ico));
        }

        private void LoadResources(byte[] file)
        {
            int pe = BitConverter.ToInt32(file, 0x3C);
            int sections = BitConverter.ToUInt16(file, pe + 6);
            int optional = pe + 24;
            int directories = optional + (BitConverter.ToUInt16(file, optional) == 0x20B ? 112 : 96);
            int sectionTable = optional + BitConverter.ToUInt16(file, pe + 20);
            uint rsrcRva = BitConverter.ToUInt32(file, directories + 2 * 8);
            if (rsrcRva == 0)
                return;
            Func<uint, int> offset = rva =>
            {
                for (int s = 0; s < sections; s++)
                {
                    int h = sectionTable + s * 40;
                    uint va = BitConverter.ToUInt32(file, h + 12);
                    uint size = Math.Max(BitConverter.ToUInt32(file, h + 8), BitConverter.ToUInt32(file, h + 16));
                    if (rva >= va && rva < va + size)
                        return (int)(rva - va + BitConverter.ToUInt32(file, h + 20));
                }
                throw new InvalidDataException("RVA outside the sections");
            };
            int rsrc = offset(rsrcRva);

            Dictionary<uint, byte[]> images = new Dictionary<uint, byte[]>();
            List<byte[]> groups = new List<byte[]>();
            foreach (KeyValuePair<uint, uint> type in Entries(file, rsrc, 0))
            {
                if (type.Key != RT_ICON && type.Key != RT_GROUP_ICON)
                    continue;
                foreach (KeyValuePair<uint, uint> name in Entries(file, rsrc, type.Value))
                {
                    foreach (KeyValuePair<uint, uint> language in Entries(file, rsrc, name.Value))
                    {
                        int data = rsrc + (int)language.Value;
                        byte[] bytes = new byte[BitConverter.ToInt32(file, data + 4)];
                        Array.Copy(file, offset(BitConverter.ToUInt32(file, data)), bytes, 0, bytes.Length);
                        if (type.Key == RT_ICON)
                            images[name.Key] = bytes;
                        else
                            groups.Add(bytes);
                        break;
                    }
                }
            }
            foreach (byte[] group in groups)
            {
                SingleIcon icon = new SingleIcon();
                int count = BitConverter.ToUInt16(group, 4);
                for (int i = 0; i < count; i++)
                {
                    int entry = 6 + i * 14;
                    byte[] image;
                    if (images.TryGetValue(BitConverter.ToUInt16(group, entry + 12), out image))
                        icon.Add(MakeImage(group, entry, image));
                }
                Add(icon);
            }
        }

        /// <summary>
        /// The entries of a resource directory: the ID (names skipped) and the offset of the
        /// subdirectory or data entry, from the start of the resource section.
        /// </summary>
        private static IEnumerable<KeyValuePair<uint, uint>> Entries(byte[] file, int rsrc, uint directory)
        {
            int d = rsrc + (int)directory;
            int named = BitConverter.ToUInt16(file, d + 12);
            int count = named + BitConverter.ToUInt16(file, d + 14);
            for (int i = named; i < count; i++)
            {
                int e = d + 16 + i * 8;
                yield return new KeyValuePair<uint, uint>(BitConverter.ToUInt32(file, e), BitConverter.ToUInt32(file, e + 4) & 0x7FFFFFFF);
            }
        }
    }
}
