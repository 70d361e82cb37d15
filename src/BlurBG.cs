/*
 * Builds a hidden material from the assigned shader the first time the material property is read.
 * It destroys its own GameObject as soon as Start runs.
 */
using UnityEngine;
using System;

public class BlurBG : MonoBehaviour
    {

        public Shader CurShader;
        private Material CurMaterial;
        Material material
        {       
            get
            {
                if(CurMaterial == null)
                {
                    CurMaterial = new Material(CurShader);
                    // HideAndDontSave keeps the runtime material out of the hierarchy and out of
                    // saved scenes.
                    CurMaterial.hideFlags = HideFlags.HideAndDontSave;              
                }   
                return CurMaterial;
            }
        }


        private string ShaderName = "Unity Shader/BlurBG";
        [Tooltip("_TextureSize")]
        [Range(128.0f, 1024.0f)]
        public int _TextureSize = 256;

        void Start()
        {
            GameObject.Destroy(this.gameObject);
        }
    }
