/*
 * Overlays a repeated texture on an image, adding each texture pixel's difference from mid-grey,
 * scaled by Amount, to the source. The texture comes from embedded resources chosen through Index1
 * or Index2 and loaded on first use, or from any bitmap assigned to Image. Each texture is also
 * run through an Emboss filter that uses the Angle setting. Whenever the active texture, angle or
 * relief choice changes, UpdateTexture copies the embossed or raw bitmap into a colour table,
 * which Apply tiles over the picture. Loaded bitmaps are kept in per-index tables and released by
 * Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using RenleZa;

namespace PopArtLibrary {
    public class Texture : Filter {
        // paramètres
        // ----------
        // - Amount de l'effet [0,255] à ajouter sur l'image.
        private int amount;
       
        // - appliquer effet relief
        public bool relief;

        //-----------------------------------------------
        // liste des images relief embarquées
        private string[] res1 = {
            "Canvas01.jpg" ,"Canvas02.jpg" ,"Canvas03.jpg" ,"Canvas04.jpg" ,
            "Color01.jpg" ,"Color02.jpg" ,"Color03.jpg" ,"craquele.jpg" ,
            "Fabric01.jpg" ,"Fabric02.jpg" ,"Fabric03.jpg" ,"ic.gif" ,"lepard.jpg" ,
            "Marble01.jpg" ,"Marble02.jpg" ,"Marble03.jpg" ,"Marble04.jpg" ,
            "Metal01.jpg" ,"Metal02.jpg" ,"Metal03.jpg" ,"Metal04.jpg" ,
            "Nature01.jpg" ,"Nature02.jpg" ,"Nature03.jpg" ,"Nature04.jpg" ,
            "Paper01.jpg" ,"Paper02.jpg" ,"Paper03.jpg" ,"Paper04.jpg" ,
            "Sandstone01.jpg" ,"Sandstone02.jpg" ,"Sandstone03.jpg" ,"tiger.jpg" ,
            "Wall01.jpg" ,"Wall02.jpg" ,"Wall03.jpg" ,"Wall04.jpg" ,
            "Wood01.jpg" ,"Wood02.jpg" ,"Wood03.jpg" ,"Wood04.jpg" ,"zebra.jpg"
        };

        // déclaration du filet relief
        private Emboss emboss = new Emboss(0);

        // index et table des images relief recompilées
        private int index1, index2;
        /// <summary>
        /// Tables parallel to res1: orgImages1 holds each texture as loaded from resources, and
        /// images1 holds its embossed version.
        /// </summary>
        private Bitmap[] orgImages1;
        private Bitmap[] images1;

        //-----------------------------------------------
        // liste des images embarquées
        private Bitmap[] orgImages2;
        /// <summary>
        /// Pattern tables for Index2, with 50 slots each.
        /// </summary>
        private Bitmap[] images2;
        /// <summary>
        /// The active raw and embossed pair. Each may be the same object as a table entry, or a
        /// custom image set through Image.
        /// </summary>
        private Bitmap orgImage, image;
        /// <summary>
        /// Pixels of the active bitmap indexed [x, y], read by Apply.
        /// </summary>
        private Color[ , ] texture;
        /// <summary>
        /// True when orgImage came from the Image setter. Only then is it the one this filter
        /// disposes when the texture is replaced.
        /// </summary>
        private bool iscustom;
        
        public override void Init() {
            this.effectType = EffectType.Texture;

            // noms des images
            string[] sListTextures = new string[this.res1.Length];
            // Display names are built by lower-casing, dropping the extension and every '0', then
            // capitalising the first letter: "Canvas01.jpg" becomes "Canvas1" and "Wood04.jpg"
            // becomes "Wood4". Their order matches res1, so List1 maps directly to a res1 index.
            for (int i = 0; i < this.res1.Length; i++) {
                string nom = this.res1[i].ToLower();
                nom = nom.Replace(".jpg", "").Replace(".gif", "").Replace("0", "");
                nom = nom.Substring(0, 1).ToUpper() + nom.Substring(1, nom.Length - 1);
                sListTextures[i] = nom;
            }

            // Int1 is the amount (40, range 0 to 255), Int2 the emboss angle (70), Bool1 the
            // relief switch and List1 the chosen texture.
            this.info.Initialize(
                this.effectType,
                false, false, true,
                /*params*/
                new IntParameter[] {
                    new IntParameter(LanguageItem.Amount, 40, 0, 255, LanguageItem.Percent, ""),
                    new IntParameter(LanguageItem.Angle, 70, 0, 360, LanguageItem.Degrees, "")
                },
                /*boolparams*/
                new BoolParameter[] {
                    new BoolParameter(LanguageItem.Relief, true, LanguageItem.CustomRelief, true)
                },
                /*colorparams*/
                null,
                /*listparams*/
                new ListParameter[] {
                    new ListParameter(LanguageItem.Size, 0, LanguageItem.Textures, "", sListTextures)
                }
             );

            // The tables are allocated only when null, so calling Init again keeps bitmaps that
            // are already loaded.
            if (this.orgImages1 == null) { this.orgImages1 = new Bitmap[this.res1.Length]; }
            if (this.images1 == null) { this.images1 = new Bitmap[this.res1.Length]; }
            if (this.orgImages2 == null) { this.orgImages2 = new Bitmap[50]; }
            if (this.images2 == null) { this.images2 = new Bitmap[50]; }

            // paramètres
            this.amount = 40;
            this.relief = true;
            // Setting the angle through the property re-embosses only when a raw texture is
            // already active; during the first Init none is.
            this.Angle = 70;

            // default texture;
            this.index1 = 0;
            // These plain fields are reset without loading anything; the constructors pick a
            // texture through the properties.
            this.index2 = 0;
        }

        public override IFilter Clone() {
            // Returns a new instance with default settings; none of this instance's amount, angle,
            // relief or images is carried over.
            return new Texture();
        }

        public Texture() {
            this.Init();

            // Index1 = 1 selects res1[0] and loads it. Index2 = 0 stores -1 and loads nothing.
            this.Index1 = 1;
            this.Index2 = 0;
        }

        public Texture(int amount, int angle, bool relief) {
            this.Init();

            this.amount = amount;
            this.relief = relief;
            // The angle is written straight to the emboss filter. Index1 = 0 selects no texture,
            // so Apply returns copies until a texture or an Image is assigned.
            this.emboss.info.Int1 = angle;

            this.Index1 = 0;
            this.Index2 = 0;
        }

        public override void Dispose() {
            // global texture
            if (this.orgImages1 != null) {
                // images1 has the same length as orgImages1, since Init allocates both from
                // res1.Length.
                for (int i = 0; i < this.orgImages1.Length; i++) { 
                    Utility.DisposeImage(ref this.orgImages1[i]);
                    Utility.DisposeImage(ref this.images1[i]);
                }
            }

            // specific texture
            if (this.orgImages2 != null) {
                for (int i = 0; i < this.orgImages2.Length; i++) {
                    if (this.orgImages2[i] != null) {
                        this.orgImages2[i].Dispose();
                        this.orgImages2[i] = null;
                    }
                    if (this.images2[i] != null) {
                        this.images2[i].Dispose();
                        this.images2[i] = null;
                    }
                }
            }

            // just un cas
            Utility.DisposeImage(ref this.orgImage);
            // The active embossed image is released last, after the tables.
            Utility.DisposeImage(ref this.image);
        }

        public int Amount {
            get { return this.amount; }
            set { 
                // Values outside 0 to 255 are ignored without notice. Apply treats the amount as a
                // percentage, so 100 adds the texture's deviation at full strength and 255 adds it
                // at 2.55 times.
                if (this.amount != value && value >= 0 && value <= 255) { 
                    this.amount = value;
                }
            }
        }

        public int Angle {
            get { return this.emboss.info.Int1; }
            set {
                // Every angle assignment discards the active embossed image, embosses the active
                // raw one again and rebuilds the colour table.
                this.emboss.info.Int1 = value;
                if (this.image != null) { Utility.DisposeImage(ref this.image);}
                if (this.orgImage != null) {
                    this.image = this.emboss.Apply(this.orgImage);
                    this.UpdateTexture();
                }
            }
        }

        public bool Relief {
            get { return this.relief; }
            set {
                // Only a real change rebuilds the table, which then comes from the embossed image
                // when true and from the raw one when false.
                if (this.relief != value) {
                    this.relief = value;
                    this.UpdateTexture();
                }
            }
        }

        public int Index1 {
            get { return this.index1; }
            set {
                // The setter stores value minus 1, so 1 picks res1[0] and 0 or less selects
                // nothing. Reading the property back gives one less than was assigned.
                this.index1 = value - 1;
                if (this.index1 >= 0) {
                    // fetch resource if null
                    if (this.orgImages1[this.index1] == null) {
                        try {
                            Assembly assembly = Assembly.GetExecutingAssembly();
                            // The resource name is the namespace prefix plus the file name. If
                            // loading fails, the error is reported, the slot stays null and the
                            // switch below is skipped, so the active texture stays as it was.
                            this.orgImages1[this.index1] = MyImage.FromStream(assembly.GetManifestResourceStream("PopArtLibrary.Resources.Textures." + this.res1[this.index1]));
                        } catch (Exception except) { MyMsgBox.ErrorBoxDev(except); }
                    }
                    // modif si orgimg is not null
                    if (this.orgImages1[this.index1] != null) {
                        // need to compile the image
                        Utility.DisposeImage(ref this.images1[this.index1]);
                        // The embossed version is rebuilt on every selection so that it reflects
                        // the current emboss angle.
                        this.images1[this.index1] = this.emboss.Apply(this.orgImages1[this.index1]);
                        // même bloc
                        if (this.iscustom && this.orgImage != null) { Utility.DisposeImage(ref this.orgImage); }
                        if (this.image != null) { Utility.DisposeImage(ref this.image); }
                        this.orgImage = this.orgImages1[this.index1];
                        this.image = this.images1[this.index1];
                        this.iscustom = false;

                        this.UpdateTexture();
                    }
                }
            }
        }

        public int Index2 {
            get { return this.index2; }
            set {
                // Works like Index1 for the patterns. The resource number is zero-padded below 10,
                // so assigning 4 stores 3 and loads "Graphic 03.gif". The table has 50 slots,
                // which allows values 1 to 50.
                this.index2 = value - 1;
                if (this.index2 > -1) {
                    // fetch resource if null
                    if (this.orgImages2[this.index2] == null) {
                        try {
                            Assembly assembly = Assembly.GetExecutingAssembly();
                            this.orgImages2[this.index2] = MyImage.FromStream(assembly.GetManifestResourceStream("PopArtLibrary.Resources.Patterns.Graphic " + ((this.index2 < 10) ? "0" : "") + this.index2.ToString() + ".gif"));
                        } catch (Exception except) { MyMsgBox.ErrorBoxDev(except); }
                    }
                    // modif si orgimg is not null
                    if (this.orgImages2[this.index2] != null) {
                        // need to compile the image
                        Utility.DisposeImage(ref this.images2[this.index2]);
                        this.images2[this.index2] = this.emboss.Apply(this.orgImages2[this.index2]);
                        // même bloc
                        if (this.iscustom && this.orgImage != null) { Utility.DisposeImage(ref this.orgImage); }
                        if (this.image != null) { Utility.DisposeImage(ref this.image); }
                        this.orgImage = this.orgImages2[this.index2];
                        this.image = this.images2[this.index2];
                        this.iscustom = false;

                        this.UpdateTexture();
                    }
                }
            }
        }

        public Bitmap Image {
            get { return this.orgImage; }
            set {
                try {
                    // on efface les images
                    if (this.iscustom && this.orgImage != null) { Utility.DisposeImage(ref this.orgImage); }
                    if (this.image != null) { Utility.DisposeImage(ref this.image); }
                    // The value is passed through MyImage.Clone, and iscustom is set so that the
                    // next selection or Image assignment disposes this image.
                    this.orgImage = MyImage.Clone(value);
                    this.image = this.emboss.Apply(this.orgImage);
                    this.iscustom = true;

                    // Errors are reported through ErrorBoxDev instead of being thrown; by then the
                    // previous images may already have been released.
                    this.UpdateTexture();
                } catch (Exception except) { MyMsgBox.ErrorBoxDev(except); }
            }
        }

        private void UpdateTexture() {
            // Relief picks the embossed image, otherwise the raw one. If the chosen bitmap is
            // missing, the method returns and the previous table stays in place.
            if (this.relief) {
                if (this.image == null) { return; }
                this.texture = null;
                // The table is indexed [x, y] and filled one pixel at a time through
                // Utility.GetPixel.
                this.texture = new Color[this.image.Width, this.image.Height];
                for (int i = 0; i < this.image.Height; i++) {
                    for (int j = 0; j < this.image.Width; j++) {
                        this.texture[j, i] = Utility.GetPixel(this.image, j, i);
                    }
                }
            }
            else {
                if (this.orgImage == null) { return; }
                this.texture = null;
                this.texture = new Color[this.orgImage.Width, this.orgImage.Height];
                for (int i = 0; i < this.orgImage.Height; i++) {
                    for (int j = 0; j < this.orgImage.Width; j++) {
                        this.texture[j, i] = Utility.GetPixel(this.orgImage, j, i);
                    }
                }
            }
        }

        public override unsafe Bitmap Apply(Bitmap srcImg) {
            // In online mode the settings come from info. Angle and relief are written as plain
            // fields first, so the Index1 setter that follows embosses with the new angle and
            // rebuilds the table in the new relief mode.
            if (this.isOnline) {
                this.amount = this.info.Int1;
                this.emboss.info.Int1 = this.info.Int2;
                this.relief = this.info.Bool1;
                this.Index1 = this.info.List1 + 1;
            }

            // An amount of 0, or no active texture, returns an unchanged copy.
            if (this.amount == 0 || this.image == null || this.texture == null) { return (Bitmap) srcImg.Clone(); }

            int w = srcImg.Width, h = srcImg.Height;
            Bitmap res = (Bitmap) srcImg.Clone();

            // ouverture
            BitmapData dstData = Utility.LockBits(res, w, h);
            // The source is locked read-only and res for writing, both with the same width and
            // height.
            BitmapData srcData = Utility.LockBits(srcImg, w, h, System.Drawing.Imaging.ImageLockMode.ReadOnly);

            // accès direct à la mémoire
            int nOffset = srcData.Stride - w * 4;
            Color G;
            byte* srcPixel = (byte*) srcData.Scan0.ToPointer();
            byte* dstPixel = (byte*) dstData.Scan0.ToPointer();
            
            // modif image
            for (int l = 0; l < h; ++l) {
                for (int c = 0; c < w; ++c) {
                    // The texture repeats across the picture through the modulo: for a texture 256
                    // wide, column 300 reads texture column 44.
                    G = this.texture[c % image.Width, l % image.Height];
                    // The texture's difference from mid-grey 128, times amount percent, is added
                    // to the source channel. For example, a texture red of 200 with amount 40 adds
                    // 72 * 40 / 100 = 28, and Utility.Byte turns the sum into the stored byte.
                    // Alpha is never written.
                    dstPixel[2] = Utility.Byte((((G.R - 128) * amount / 100) + srcPixel[2]));
                    dstPixel[1] = Utility.Byte((((G.G - 128) * amount / 100) + srcPixel[1]));
                    dstPixel[0] = Utility.Byte((((G.B - 128) * amount / 100) + srcPixel[0]));

                    // next bloc
                    srcPixel += 4; dstPixel += 4;
                }
                // Skips the padding bytes at the end of each row.
                srcPixel += nOffset; dstPixel += nOffset;
            }

            // fermeture
            Utility.UnlockBits(res, dstData);
            // Both bitmaps are unlocked before res is returned to the caller, which owns it.
            Utility.UnlockBits(srcImg, srcData);
            
            return res;
        }
    }
}
