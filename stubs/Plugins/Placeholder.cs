namespace Prime31 { }
